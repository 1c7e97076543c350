/*
 * Shows tooltip text after the pointer has rested on this UI element for a number of frames.
 * Entering records the pointer position and starts the count in Update. When the count reaches
 * delay, a Text child is created at that position; leaving resets the count and destroys the text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Tooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public string text;
	public int delay;
	
	GameObject textObject;
	bool mouseOver;
	int _delay;
	Vector2 position;
	
	private void Update()
	{
		if(mouseOver)
		{
			_delay ++;
			// The equality check fires once per hover, and a delay below 1 never matches.
			if(_delay == delay)
			{
				Destroy(textObject);
				textObject = new GameObject();
				Text textComponent = textObject.AddComponent<Text>();
				textComponent.text = text;
				RectTransform TT = textObject.GetComponent<RectTransform>();
				TT.SetParent(transform);
				TT.localScale = new Vector3(1,1,1);
				TT.localRotation = Quaternion.identity;
				TT.pivot = TT.anchorMin = TT.anchorMax = new Vector2(0,0);
				TT.anchoredPosition = position;
			}
		}
	}
	public void OnPointerEnter(PointerEventData eventData)
	{
		mouseOver = true;
		position = eventData.position;
	}
	public void OnPointerExit(PointerEventData eventData)
	{
		mouseOver = false;
		_delay = 0;
		Destroy(textObject);
	}
}
