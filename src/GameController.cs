/*
 * Runs play mode: loads a level into the LevelMatrix, spawns a Robot for each spawn-point tile,
 * and each frame raycasts from the mouse to find an empty cell on top of a tile, shows a preview
 * there and builds a tile on left click while the tile budget lasts. Robots are stepped from here,
 * not by Unity, and once all report done they exit and the level-complete popup shows.
 */
using UnityStandardAssets.ImageEffects;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour {
    public GameObject tilePrefab;

    public LevelMatrix levelMatrix;
    public GameUI gameUI;
    public LayerMask tileLayerMask;

    public FlashOverlay flashOverlay;

    public GameObject robotPrefab;
    public GameObject robotSpawner;
    public Material robotMaterial;

    public Labeler labeler;

    //Settings
    [Header("Settings")]
    public bool useRevindEffect;

    //States
    private Vector2 lastMousePos = new Vector2();

    /// <summary>
    /// Level-grid cell where a tile would be placed; (-1,-1,-1) means no valid cell, and callers
    /// test only x against -1.
    /// </summary>
    private Vector3 hoverCoordinates = new Vector3(-1, -1, -1);
    private GameObject hoverTile;

    private int tileCount;

    [System.NonSerialized]
    public List<Robot> robotList = new List<Robot>();

    void Start() {
        // A level is loaded only when a LevelPreserver object exists; otherwise no level or robots
        // are set up here.
        if (GameObject.Find("LevelPreserver")) {
            levelMatrix.CloneFrom(GameObject.Find("LevelPreserver").GetComponent<LevelPreserver>().preservedLevel, false);

            //Update UI last second
            gameUI.UpdateTitle();
            gameUI.UpdateTileCount(levelMatrix.tileCount);
            tileCount = levelMatrix.tileCount;

            SetupRobots();
        }
    }

    private void SetupRobots() {
        //Delete Robots
        for (int i = robotList.Count - 1; i >= 0; i--) {
            // Walks backwards so RemoveAt does not shift entries still to be visited; the
            // GameObject behind each robot is destroyed as well.
            GameObject.Destroy(robotList[i].Delete().gameObject);
            robotList.RemoveAt(i);
        }

        //Add Robots
        foreach (TileData tile in levelMatrix.tileDataList) {
            // A robot is made for each spawn-point tile; blockData "r" picks red, anything else
            // blue.
            if (tile.blockId == TileDatabase.spawnPoint.tileId) {
                GameObject robotBase = Instantiate(robotPrefab);
                Robot item = robotBase.AddComponent<Robot>();
                // Disabled so Unity does not call its Update itself; UpdateRobots drives it once
                // per frame after the hover logic.
                item.enabled = false;

                // The ID passed is the robot's index in robotList, since Count is read before Add.
                item.SetupRobot(robotList.Count, this, levelMatrix, tile, tile.blockData.Equals("r") ? TileDatabase.BlockTypes.RED : TileDatabase.BlockTypes.BLUE, robotSpawner, robotPrefab, labeler);
                robotList.Add(item);
            }
        }
    }

    void Update() {
        if (gameUI.isEscMenuOpen) {
            return;
        }

        UpdateRaycast();
        UpdateHoverTile();
        UpdateRobots();

        //Build Tile
        if (Input.GetMouseButtonDown(0) && hoverCoordinates.x != -1 && tileCount > 0 && levelMatrix.GetTileAt(hoverCoordinates) == null) {
            // Reached only on a left click with a valid hover cell, tiles left and an empty cell;
            // the tile is tagged "PlacedBlock" so ResetLevel can find and remove it.
            levelMatrix.SetBlock(hoverCoordinates, levelMatrix.tileColor, PrefabData.CreatePlacedTileData(gameUI.tileDisplayObject), 0, TileDatabase.BlockTypes.NORMAL, "PlacedBlock");
            tileCount--;
            gameUI.textTileCount.text = "" + tileCount;
        }
    }

    void UpdateRaycast() {
        Vector2 newMousePos = Input.mousePosition;

        //Update raycast 
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(newMousePos);

        if (Physics.Raycast(ray, out hit, 5000f, tileLayerMask)) {
            if (hit.normal.Equals(Vector3.up) && hit.transform.name.Contains("(") && hit.transform.name.Contains(")")) {
                // The comma-separated text after '(' is parsed as the hit tile's grid position,
                // and adding the up normal gives the cell above it, so tile (2,0,3) yields
                // (2,1,3).
                hoverCoordinates = hit.transform.name.Substring(hit.transform.name.IndexOf('(') + 1, hit.transform.name.IndexOf(')') - 1).FromString<Vector3>(',') + hit.normal;
            }

            else {
                hoverCoordinates = new Vector3(-1, -1, -1);
            }
        }

        else {
            //No Raycast object hit
            hoverCoordinates = new Vector3(-1, -1, -1);
        }

        lastMousePos = newMousePos;

        //Is the block not in mid air
        if (levelMatrix.GetTileAt(hoverCoordinates + Vector3.down) != null) {
            if (!levelMatrix.GetTileAt(hoverCoordinates + Vector3.down).prefabData.canPlaceOnTop) {
                hoverCoordinates = new Vector3(-1, -1, -1);
            }
        }

        //Is there another block where it should be placed
        if (levelMatrix.GetTileAt(hoverCoordinates) != null) {
            hoverCoordinates = new Vector3(-1, -1, -1);
        }
    }

    void UpdateHoverTile() {
        Destroy(hoverTile);

        if (hoverCoordinates.x != -1 && tileCount > 0) {
            // Shifts grid coordinates so the grid is centred in the level's local space; with
            // levelSize.x = 7, floor(3.5) = 3 gives an x offset of 2.5, so cell x = 0 sits at
            // local x = -2.5.
            Vector3 levelPosOffset = new Vector3(Mathf.Floor(levelMatrix.levelSize.x / 2) - 0.5f, -0.5f, Mathf.Floor(levelMatrix.levelSize.z / 2) - 0.5f);

            hoverTile = Instantiate(tilePrefab);
            hoverTile.transform.SetParent(levelMatrix.transform);
            hoverTile.transform.localPosition = hoverCoordinates - levelPosOffset;

            ItemSpawner.ApplyMaterialOn(hoverTile, gameUI.displayItemMaterial, levelMatrix.tileColor);
        }
    }

    void UpdateRobots() {
        foreach (Robot robot in robotList) {
            robot.Update();
        }
    }

    public void LoadNextLevel() {
        levelMatrix.ClearLevel();

        //Load level
        int loadLevelNumber = (SelectorUI.levelID + 1) % SelectorUI.levelList.Count;

        levelMatrix.CloneFrom(SelectorUI.levelList[loadLevelNumber], false);
        SelectorUI.levelID = loadLevelNumber;

        //Update UI last second
        gameUI.UpdateTitle();
        gameUI.UpdateTileCount(levelMatrix.tileCount);
        tileCount = levelMatrix.tileCount;

        SetupRobots();

        gameUI.CloseAllPopups();
    }

    public void OnRobotDone(int robotID) {
        // The level counts as complete only once every robot in the list reports isDone.
        bool isLevelComplete = true;
        foreach (Robot robot in robotList) {
            if (!robot.isDone) {
                isLevelComplete = false;
            }
        }

        if (isLevelComplete) {
            foreach (Robot robot in robotList) {
                robot.BeginExitAnimation();
            }

            StartCoroutine(ShowLevelComplete());
        }
    }

    IEnumerator ShowLevelComplete() {
        yield return new WaitForSeconds(.6f);//.6 is a magic number based on the distance the robot walks and his speed
        gameUI.ShowPopup(gameUI.popupLevelComplete);
    }

    public void ResetLevel(bool state) {
        // A true state only flashes the overlay and leaves the level untouched; false performs the
        // actual reset.
        if (state) {
            flashOverlay.FlashOnce();
            return;
        }

        //Reset user build blocks
        levelMatrix.RemoveTilesWithSuffix("PlacedBlock");

        gameUI.UpdateTileCount(levelMatrix.tileCount);
        tileCount = levelMatrix.tileCount;

        //Respawn Robot & Reset its inventory
        for (int i = robotList.Count - 1; i >= 0; i--) {
            robotList[i].Delete();
            robotList.RemoveAt(i);
        }

        SetupRobots();

        //Reset Spawn Points (Destroy their artifacts)
        for (int i = levelMatrix.tileDataList.Count - 1; i >= 0; i--) {
            TileData tile = levelMatrix.tileDataList[i];

            // Any remaining tile with a child named "PlacedBlock" is turned back into air; walking
            // backwards keeps indices stable if SetBlockToAir shrinks tileDataList.
            if (tile.gameObject.transform.Find("PlacedBlock")) {
                levelMatrix.SetBlockToAir(tile.position);
            }
        }
    }

    public void Revind(RevindState state) {
        foreach (Robot robot in robotList) {
            robot.isRewinding = state == RevindState.START;
        }

        if (useRevindEffect) {
            // With useRevindEffect set, the camera's WavingEffect is fully on while the action
            // runs and off when it stops.
            Camera.main.GetComponent<WavingEffect>().factor = state == RevindState.START ? 1 : 0;
        }
    }

    public void FastForeward(RevindState state) {
        foreach (Robot robot in robotList) {
            robot.isFastForewarding = state == RevindState.START;
        }

        if (useRevindEffect) {
            Camera.main.GetComponent<WavingEffect>().factor = state == RevindState.START ? 1 : 0;
        }
    }

    public enum RevindState {
        START, STOP
    }
}
