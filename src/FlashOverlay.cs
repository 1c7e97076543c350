/*
 * FlashOnce makes the image opaque, and each Update fades alpha by 0.1, so it is clear after ten
 * frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlashOverlay : MonoBehaviour {

	public Image image;

	public void FlashOnce() {
		image.color = image.color.SetAlpha (1f);
	}

	void Update() {
		if (image.color.a > 0f) {
			image.color = image.color.SetAlpha (Mathf.Max (0f, image.color.a - 0.1f));
		}
	}
}
