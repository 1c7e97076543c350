/*
 * Forwards pointer down, enter and exit on a UI element to the EditorUI together with its portal,
 * tinting the element's Image gray while hovered and white again on exit. Both setters return this
 * so they can be chained.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PortalConnectorHighlight : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler, IPointerDownHandler {

	public EditorUI editorUI;
	public PortalBlock portal;

	public void OnPointerDown(PointerEventData eventData) {
		this.editorUI.OnPortalConnectorMouseDown (this.portal);
	}

	public void OnPointerEnter(PointerEventData eventData) {
		this.gameObject.GetComponent<Image> ().color = Color.gray;
		this.editorUI.OnPortalConnectorMouseEnter (this.portal);
	}
	
	public void OnPointerExit(PointerEventData eventData) {
		this.gameObject.GetComponent<Image> ().color = Color.white;
		this.editorUI.OnPortalConnectorMouseExit (this.portal);
	}

	public PortalConnectorHighlight SetEditorUI(EditorUI editorUI) {
		this.editorUI = editorUI;
		return this;
	}

	public PortalConnectorHighlight SetPortal(PortalBlock pblock) {
		this.portal = pblock;
		return this;
	}
}
