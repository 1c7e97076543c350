/*
 * Integer spinner whose Value setter updates the label. Add applies a step only inside minValue to
 * maxValue and then fires onValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NumericUpDown : MonoBehaviour {

	public int value;
	public int minValue;
	public int maxValue;
	public Text label;
	public UnityEvent onValueChanged = new UnityEvent ();

	public int Value {
		get { return value; }
		set {
			this.value = value;
			label.text = value.ToString ();
		}
	}

	void Start() {
		Value = value;
	}

	public void Add(int amount) {
		// At 30 with a max of 30, Add(1) changes nothing and fires no event.
		if (value + amount >= minValue && value + amount <= maxValue) {
			Value = value + amount;
			onValueChanged.Invoke ();
		}
	}
}
