/*
 * Play-scene HUD: shows the title and tile count, slides popups on and off screen, and passes the
 * reset, rewind, fast-forward and back buttons on to GameController or the scene loader. Escape
 * toggles the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameUI : MonoBehaviour {

	public GameController gameController;
	public Text textTitle;
	public Text textTileCount;
	public GameObject tileDisplayObject;
	public Material displayItemMaterial;
	public GameObject popupLevelComplete;
	public GameObject escMenu;

	[System.NonSerialized]
	public bool isEscMenuOpen;

	void Start() {
		escMenu.SetActive (false);
		CloseAllPopups ();
	}

	void Update() {
		if (Input.GetKeyDown ("escape")) {
			isEscMenuOpen = !isEscMenuOpen;
			escMenu.SetActive (isEscMenuOpen);
		}
	}

	public void UpdateTitle() {
		textTitle.text = gameController.levelMatrix.levelName;
	}

	public void UpdateTileCount(int count) {
		textTileCount.text = "" + count;
	}

	public void ShowPopup(GameObject popup) {
		popup.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
	}

	public void CloseAllPopups() {
		// Off screen means one screen height below the centre; ShowPopup brings a popup back to
		// (0, 0).
		popupLevelComplete.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, -Screen.height);
	}

	public void BackToLevelSelect() {
		SceneManager.LoadScene ("LevelSelect");
	}

	public void ResetButton() {
		gameController.ResetLevel (true);
		gameController.ResetLevel (false);
	}

	public void OnRewindToggle(bool on) {
		// Toggling on sends START and toggling off sends STOP.
		gameController.Revind (on ? GameController.RevindState.START : GameController.RevindState.STOP);
	}

	public void OnFastForwardToggle(bool on) {
		gameController.FastForeward (on ? GameController.RevindState.START : GameController.RevindState.STOP);
	}
}
