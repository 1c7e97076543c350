/*
 * Creates screen-space Text labels under this object and moves them to follow world positions,
 * addressing each by its index in labelPool.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Labeler : MonoBehaviour {
    public GameObject parentUI;
    public Font labelFont;

    public Camera mainCamera;

    private List<GameObject> labelPool = new List<GameObject>();

    //Create - Destroy Label Logic
    public int CreateLabel() {
        // The ID is the list index, so RemoveLabel shifts every later label down and their earlier
        // IDs then refer to the next label.
        int labelID = labelPool.Count;

        //create label
        GameObject labelObject = new GameObject();
        labelObject.transform.SetParent(this.transform);
        labelObject.transform.localRotation = Quaternion.identity;
        labelObject.transform.localPosition = new Vector3(labelObject.transform.localPosition.x, labelObject.transform.localPosition.y, 0);
        labelObject.transform.localScale = new Vector3(1, 1, 1);

        Text labelText = labelObject.AddComponent<Text>();
        labelText.font = labelFont;
        labelText.fontSize = 24;

        labelText.resizeTextForBestFit = true;
        labelText.alignment = TextAnchor.MiddleCenter;
        // A 400x40 box with best fit lets longer text shrink to fit.
        labelObject.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 40);

        labelPool.Add(labelObject);

        return labelID;
    }

    public void UpdateLabel(int labelID, object text, Vector3 worldPosition) {
        // Only IDs past the end are rejected with a warning.
        if (labelPool.Count > labelID) {
            labelPool[labelID].GetComponent<Text>().text = text.ToString();
            // The world position is projected through mainCamera and used directly as the anchored
            // position, dropping its depth.
            labelPool[labelID].GetComponent<RectTransform>().anchoredPosition = mainCamera.WorldToScreenPoint(worldPosition);
        } else {
            Debug.LogWarning("There is no label with this ID: " + labelID);
        }
    }

    public void RemoveLabel(int labelID) {
        GameObject.Destroy(labelPool[labelID]);
        labelPool.RemoveAt(labelID);
    }
}
