/*
 * Callbacks for clicks, hover, hover loss and delete presses on a level, each with its id and
 * objects.
 */
using UnityEngine;

public interface ILevelSelectHandler {

	void OnLevelClicked(int levelID, GameObject obj, GameObject frame);

	void OnLevelHovered(int levelID, GameObject obj, GameObject frame);

	void OnHoverLost(int levelID, GameObject obj, GameObject frame);

	void OnDeleteButtonPress(int levelID, GameObject obj, GameObject frame);
}
