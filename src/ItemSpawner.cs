/*
 * Builds a palette of display copies of every tile prefab in the TileDatabase under this object
 * and recolors them: ordinary blocks take the level's tile color, type-dependent blocks take the
 * red or blue color. The static material helpers are also used by GameController to tint its hover
 * preview.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSpawner : MonoBehaviour {
    public EditorController controller;

    //State
    private Dictionary<GameObject, bool> displayBlockList = new Dictionary<GameObject, bool>();

    //Materials
    public Material displayMaterial;
    public Material laserRifleMaterial;

    //Colors
    public Color redColor;
    public Color blueColor;

    void Start() {
        displayBlockList.Clear();
        int cr = 1;
        foreach (PrefabData prefabData in TileDatabase.GetInstance().tilePrefabs) {
            GameObject prefabInstance = Instantiate(prefabData.prefab, Vector3.zero, Quaternion.identity);
            prefabInstance.transform.parent = this.transform;

            prefabInstance.transform.localRotation = prefabData.rotOverrideDisp;
            prefabInstance.transform.localScale += prefabData.scaleOverrideDisp;
            // Six columns per row using cr % 6 and integer cr / 6: cr = 1 lands at x = 1.25, y =
            // 0, cr = 5 at x = 6.45, and cr = 6 wraps to x = -0.05, y = -1.35, so the first row
            // holds five items.
            prefabInstance.transform.localPosition = new Vector3(((cr % 6) * 1.3f) - .05f, (cr / 6) * -1.35f) + prefabData.posOverrideDisp;

            if (!prefabData.isTypeDepBlock) {
                ApplyMaterialOn(prefabInstance, displayMaterial, controller.levelMatrix.tileColor);
            } else {
                // Type-dependent blocks start out red.
                ApplyTypeMaterialOn(prefabInstance, displayMaterial, redColor);
            }

            // The stored flag decides which of the two update methods recolors this instance.
            displayBlockList.Add(prefabInstance, prefabData.isTypeDepBlock);

            cr++;
        }
    }

    public void UpdateTileColor(Color color) {
        //Update normal blocks
        foreach (KeyValuePair<GameObject, bool> block in displayBlockList) {
            if (!block.Value) {
                ApplyMaterialOn(block.Key, displayMaterial, color);
            }
        }
    }

    public void UpdateTypeColor(TileDatabase.BlockTypes type) {
        //Update special blocks
        foreach (KeyValuePair<GameObject, bool> block in displayBlockList) {
            if (block.Value) {
                ApplyTypeMaterialOn(block.Key, displayMaterial, type == TileDatabase.BlockTypes.RED ? redColor : blueColor);
            }
        }
    }

    public static void ApplyColorOn(GameObject rootObject, Color color) {
        for (int i = 0; i < rootObject.transform.childCount; i++) {
            Transform child = rootObject.transform.GetChild(i);

            MeshRenderer childRenderer = child.GetComponent<MeshRenderer>();
            // Only children whose names end in "1" or "2" are tinted, the "2" ones with
            // Darker(.5f); other children keep their color.
            if (child.name.EndsWith("1")) {
                childRenderer.material.color = color;
            } else if (child.name.EndsWith("2")) {
                childRenderer.material.color = color.Darker(.5f);
            }
        }
    }

    public static void ApplyMaterialOn(GameObject rootObject, Material material, Color color) {
        for (int i = 0; i < rootObject.transform.childCount; i++) {
            Transform child = rootObject.transform.GetChild(i);

            MeshRenderer childRenderer = child.GetComponent<MeshRenderer>();
            // Every child gets the material, but only the "1" and "2" children get a _BlendColor.
            childRenderer.material = material;

            if (child.name.EndsWith("1")) {
                childRenderer.material.SetColor("_BlendColor", color);
            } else if (child.name.EndsWith("2")) {
                childRenderer.material.SetColor("_BlendColor", color.Darker(.5f));
            }
        }
    }

    public static void ApplyTypeMaterialOn(GameObject obj, Material material, Color color) {
        // Unlike ApplyMaterialOn, this acts on the object's own renderer, not its children, and
        // uses one color with no darker shade.
        MeshRenderer childRenderer = obj.GetComponent<MeshRenderer>();

        childRenderer.material = material;
        childRenderer.material.SetColor("_BlendColor", color);
    }
}
