/*
 * A click flips toggled and sends the new state to the onToggle listeners; OnToggle can also be
 * called directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ToggleButton : MonoBehaviour, IPointerClickHandler {

	public bool toggled;
	public ToggleEvent onToggle = new ToggleEvent ();

	public void OnToggle() {
		toggled = !toggled;
		onToggle.Invoke (toggled);
	}

	public void OnPointerClick(PointerEventData eventData) {
		OnToggle ();
	}
}
