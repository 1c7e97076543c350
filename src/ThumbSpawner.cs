/*
 * Builds the level-select screen, with one thumbnail per level showing a live 3D render of that
 * level, six thumbnails per page with prev/next paging, and an extra add-level tile in edit mode.
 * LoadLevelList drives setup by calling AddThumb for each level. AddThumb creates pages on demand,
 * gives each level its own camera and block container, and wires a HoverHighlight so hover, click
 * and delete events come back through the ILevelSelectHandler methods. levelList, pageList and
 * thumbList are filled there and read by paging, resizing, tooltips and deletion, so LoadLevelList
 * must run before any of those. Deleting a level removes its file and reloads the scene to rebuild
 * everything.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ThumbSpawner : MonoBehaviour, ILevelSelectHandler
{
	public GameObject panelSpawnPoint;
	public GameObject cameraSpawnPoint;
	public GameObject cameraPrefab;
	public GameObject texturePanelPrefab;
	public GameObject buttonPrev;
	public GameObject buttonNext;
	public Text textTitle;
	public Text textHoverTooltip;
	public Text textPageIndex;
	public GameObject pagePrefab;
	public GameObject textPanelPrefab;
	public GameObject deleteButtonPrefab;
	
	public GameObject popupDeleteConfirm;
	
	public Material tileMaterial;

	public Color thumbBackground;

	public Color thumbFrameColor;

	public Color namePanelColor;
	public Color nameTextColor;

	public Font nameTextFont;

	public Texture addLevelTexture;
	public Color colorAddLevel;

	public Color textColorSelect;

	public Color textColorEdit;

	/// <summary>
	/// Levels in display order; a thumbnail's levelID indexes into this list.
	/// </summary>
	private List<LevelMatrix> levelList;
	private List<GameObject> pageList;
	/// <summary>
	/// Every thumbnail frame, kept so Update can rescale them all when the screen size changes.
	/// </summary>
	private List<GameObject> thumbList;
	
	private int currentPageIndex = 0;
	/// <summary>
	/// Index into levelList set by OnDeleteButtonPress and consumed by DeleteLevel; -1 means
	/// nothing is selected.
	/// </summary>
	private int selectedLevelID = -1;

	private bool editMode;

	/// <summary>
	/// Starts at zero, so the first Update with a nonzero screen size always applies the scale.
	/// </summary>
	private Vector2 lastScreenSize;

	[System.NonSerialized]
	public bool isDialogOpen = false;

	/// <summary>
	/// Builds thumbnails for all levels, then gathers the pages and shows only the current one.
	/// Thumb indices run 0..n-1 for levels and n for the add tile, so 7 levels in edit mode give 8
	/// thumbs spread over Page0 and Page1.
	/// </summary>
	public void LoadLevelList (List<LevelMatrix> levels, bool editMode)
	{
		this.editMode = editMode;

		pageList = new List<GameObject> ();
		thumbList = new List<GameObject> ();
		levelList = levels;

		int k = 0;

		foreach (LevelMatrix level in levelList) {
			AddThumb (level, k++, false);
		}

		if (editMode) {
			AddThumb (null, k++, true);
		}

		textTitle.color = editMode ? textColorEdit : textColorSelect;
		textTitle.text = editMode ? "Edit Level" : "Select Level";

		// Pages are recognised among panelSpawnPoint's children by a trailing digit, matching
		// AddThumb's "Page0", "Page1" names, taken in child order, and parked at y = 1000, the
		// same hidden position HideAllPages uses.
		for (int i = 0; i < panelSpawnPoint.transform.childCount; i++)
		{
			Transform tf = panelSpawnPoint.transform.GetChild (i);

			if (System.Char.IsNumber(tf.name[tf.name.Length - 1]))
			{
				pageList.Add (tf.gameObject);
				tf.localPosition = new Vector3 ()
				{
					x = 0,
					y = 1000,
					z = 0
				};
			}
		}

		// This expects at least one page to exist, which holds as soon as AddThumb has run once.
		pageList[currentPageIndex].transform.localPosition = new Vector3 ()
		{
			x = 0,
			y = 0,
			z = 0
		};

		// Next is enabled only when there are several pages, and the "current/total" label is
		// hidden for a single page.
		if (pageList.Count > 1)
		{
			buttonNext.GetComponent<Button>().interactable = true;
			textPageIndex.gameObject.SetActive (true);
			textPageIndex.text = "{0}/{1}".FormatString(currentPageIndex + 1, pageList.Count);
		}
		else
		{
			textPageIndex.gameObject.SetActive (false);
		}

		// A LevelPreserver from an earlier OnLevelClicked survives scene loads through
		// DontDestroyOnLoad; removing it here keeps a stale level from being carried into the next
		// selection.
		if (GameObject.Find ("LevelPreserver"))
		{
			Destroy (GameObject.Find ("LevelPreserver"));
		}
	}

	/// <summary>
	/// Rescales the thumbnails only when the screen size changes. scale divided by mint works out
	/// to (width/1426, height*2/(807*1.8)); at 1426x807 that is (1, about 1.11).
	/// </summary>
	void Update()
	{
		float mint = 1.8f;
		
		Vector2 scale = new Vector3(Screen.width * mint/1426f,
		                            Screen.height*2f/807f);

		Vector2 size = new Vector2( Screen.width,
		                           Screen.height);
		if(!size.Equals(lastScreenSize))
		{
			foreach (GameObject thumb in thumbList)
			{
				thumb.GetComponent<RectTransform>().localScale = scale/mint;
			}
			lastScreenSize = size;
		}
	}

	/// <summary>
	/// dir 1 moves one page forward and dir -1 moves one page back; any other value keeps the page
	/// and only refreshes the buttons and label. The button states set at the end disable Next on
	/// the last page and Prev on the first.
	/// </summary>
	public void NextPage (int dir)
	{		
		if (dir == 1)
		{
			HideAllPages();
			currentPageIndex++;
			pageList[currentPageIndex].transform.localPosition = new Vector3 ()
			{
				x = 0,
				y = 0,
				z = 0
			};
		}
		else if (dir == -1)
		{
			HideAllPages();
			currentPageIndex--;
			pageList[currentPageIndex].transform.localPosition = new Vector3 ()
			{
				x = 0,
				y = 0,
				z = 0
			};
		}

		buttonNext.GetComponent<Button>().interactable = (currentPageIndex < (pageList.Count - 1));
		buttonPrev.GetComponent<Button>().interactable = (currentPageIndex > 0);
		textPageIndex.text = "{0}/{1}".FormatString(currentPageIndex + 1, pageList.Count);
	}

	public void HideAllPages()
	{
		foreach (GameObject page in pageList)
		{
			page.transform.localPosition = new Vector3(0, 1000, 0);
		}
	}

	/// <summary>
	/// Creates the thumbnail at sequence position index. It builds a frame and a RawImage panel,
	/// then either a camera and block container rendered into that panel for a real level, or the
	/// add-level texture when addIcon is set. The page is index / 6 rounded down, so index 7 goes
	/// to "Page1", which is created from pagePrefab if no child has that name yet.
	/// </summary>
	private void AddThumb (LevelMatrix level, int index, bool addIcon)
	{
		int currentPage = (int) System.Math.Floor ((float) index / 6);
		string pageName = "Page" + currentPage;

		Transform currentPageTf = panelSpawnPoint.transform.FindChild (pageName);
		GameObject currentPageObj = null;

		if (currentPageTf == null)
		{
			// Zeroing both offsets stretches the new page to fill panelSpawnPoint.
			currentPageObj = Instantiate(pagePrefab);
			currentPageObj.name = pageName;
			currentPageObj.transform.SetParent(panelSpawnPoint.transform);
			currentPageObj.transform.localScale = Vector3.one;
			currentPageObj.transform.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
			currentPageObj.transform.GetComponent<RectTransform>().offsetMax = Vector2.zero;
		}
		else
		{
			currentPageObj = currentPageTf.gameObject;
		}

		GameObject thumbBorder = new GameObject ("panel_" + (addIcon ? "addlevel" : level.levelName), typeof (RectTransform));
		GameObject panelTexture = Instantiate (texturePanelPrefab);

		thumbBorder.AddComponent<CanvasRenderer>();
		thumbBorder.AddComponent<Image>();
		thumbBorder.transform.SetParent(currentPageObj.transform);
		thumbBorder.GetComponent<Image>().color = thumbFrameColor;
		RectTransform borderRect = thumbBorder.GetComponent<RectTransform> ();

		borderRect.localScale = Vector3.one;
		// The frame is 312x158. The texture panel below is inset by framePadding on each side, so
		// the frame colour shows as a 2-unit border.
		borderRect.sizeDelta = new Vector2(156*2,79*2);
		borderRect.anchoredPosition = new Vector2 (0, 0);
		
		borderRect.localScale = new Vector3(Screen.width/1426,Screen.height/807);
		
		thumbList.Add(thumbBorder);

		ApplyPositionOn (ref borderRect, index);

		float framePadding = 2;

		panelTexture.GetComponent<HoverHighlight> ().parentFrame = thumbBorder;
		panelTexture.GetComponent<HoverHighlight> ().thumbSpawner = gameObject;
		panelTexture.transform.SetParent (thumbBorder.transform);

		RectTransform panelRect = panelTexture.GetComponent<RectTransform> ();
		panelRect.localScale = Vector3.one;
		panelRect.sizeDelta = new Vector2(156 * 2 - 2 * framePadding, 79 * 2 - 2 * framePadding);
		panelRect.anchorMin = new Vector2 (0.5f, 0.5f);
		panelRect.anchorMax = new Vector2 (0.5f, 0.5f);
		panelRect.pivot = new Vector2 (0.5f, 0.5f);
		panelRect.anchoredPosition = new Vector2 (0, 0);

		GameObject cameraObj = null;
		GameObject levelContainer = null;
		
		if (!addIcon)
		{

			// Each level's camera and container sit 2050 units apart along x, so a camera does not
			// pick up neighbouring levels. Each camera renders into its own 1080x720
			// RenderTexture, which this thumb's RawImage displays.
			cameraObj = Instantiate (cameraPrefab);
			cameraObj.transform.SetParent (cameraSpawnPoint.transform);
			cameraObj.transform.localPosition = new Vector3(index * 2050, 70, 0);
			cameraObj.transform.localRotation = Quaternion.Euler(20, 0, 0);
			cameraObj.GetComponent<Camera>().backgroundColor = thumbBackground;

			RenderTexture renderTexture = new RenderTexture(1080, 
			                                                720, 
			                                                24);
			cameraObj.GetComponent<Camera>().targetTexture = renderTexture;

			panelTexture.GetComponent<RawImage>().texture = renderTexture;

			levelContainer = new GameObject("LevelContainer_" + level.levelName);
			levelContainer.transform.SetParent(cameraSpawnPoint.transform);
			// Distance grows with the larger horizontal level size: a 10x8 level sits at z = 100 +
			// 10*6 = 160. The offset given to AddBlocksTo, (4.5, 0, 3.5) for that level, centres
			// the blocks on the container.
			levelContainer.transform.localPosition = new Vector3 (index * 2050, 0, 100+Mathf.Max(level.levelSize.z, level.levelSize.x) * 6);
			level.AddBlocksTo(levelContainer.transform, new Vector3(level.levelSize.x/2.0f-0.5f,0,level.levelSize.z/2.0f-0.5f), tileMaterial);
			levelContainer.transform.localScale = Vector3.one * 15;

			panelTexture.GetComponent<HoverHighlight> ().targetCamera = cameraObj.GetComponent<Camera> ();
			panelTexture.GetComponent<HoverHighlight> ().SetLevel (level);

			// The name bar is anchored to the panel's top edge, stretched across its width and
			// 30.9 units tall.
			GameObject textPanel = new GameObject("NamePanel", typeof(RectTransform), typeof(CanvasRenderer), typeof(Image));
			RectTransform textTf = textPanel.GetComponent<RectTransform>();
			textTf.SetParent (panelTexture.transform);
			textTf.localPosition = new Vector3 (0, 0);
			textTf.localScale = Vector3.one;

			textTf.anchorMin = new Vector2 (0, 1);
			textTf.anchorMax = new Vector2 (1, 1);
			textTf.pivot = new Vector2(0.5f, 1);
			textTf.sizeDelta = new Vector2(0, 0);
			textTf.offsetMin = new Vector2(0, -30.9f);

			textPanel.GetComponent<Image>().color = namePanelColor;

			GameObject textActual = new GameObject("NameLabel", typeof(RectTransform), typeof(CanvasRenderer), typeof(Text));
			RectTransform actTf = textActual.GetComponent<RectTransform>();
			actTf.SetParent (textPanel.transform);
			actTf.localPosition = new Vector3 (0, 0, 0);
			actTf.localScale = Vector3.one;

			actTf.anchorMin = new Vector2 (0, 0);
			actTf.anchorMax = new Vector2 (1, 1);
			actTf.pivot = new Vector2 (0.5f, 0.5f);
			actTf.offsetMin = new Vector2 (0, 0);
			actTf.offsetMax = new Vector2 (0, 0);

			Text actText = textActual.GetComponent<Text>();
			actText.font = nameTextFont;
			actText.color = nameTextColor;
			actText.resizeTextForBestFit = true;

			actText.alignment = TextAnchor.MiddleCenter;
		
			actText.text = level.levelName;
		}
		else
		{
			thumbBorder.GetComponent<Image>().color = colorAddLevel;
			panelTexture.GetComponent<RawImage>().texture = addLevelTexture;
		}

		// Every thumb, the add tile included, gets a delete button that starts inactive; its click
		// is forwarded to the panel's HoverHighlight.
		GameObject deleteButton = Instantiate(deleteButtonPrefab);
		RectTransform deleteTf = deleteButton.GetComponent<RectTransform>();

		deleteButton.transform.SetParent(panelTexture.transform);

		deleteButton.name = "ButtonDelete";
		deleteTf.anchoredPosition = new Vector3(0, 3.5f, 1.8f);
		deleteTf.sizeDelta = new Vector2( 28, 28);
		deleteTf.localScale = Vector3.one;

		deleteButton.GetComponent<Button>().onClick.AddListener(() => {
			panelTexture.GetComponent<HoverHighlight>().OnDeleteButtonClicked();
		});

		deleteButton.SetActive(false);
		// levelContainer stays null for the add tile. levelID is the thumb's sequence index, which
		// matches its position in levelList for real levels.
		panelTexture.GetComponent<HoverHighlight>().levelContainer = levelContainer;
		panelTexture.GetComponent<HoverHighlight>().levelID = index;
		panelTexture.GetComponent<HoverHighlight> ().SetSelectHandler (this);
	}

	/// <summary>
	/// Places a thumb on a 3x2 grid by setting anchors and pivot to one shared point. For slot =
	/// index % 6, x = (slot % 3) * 0.5 and y = floor((2 - slot / 3) * 0.5), so slots 0-2 get y = 1
	/// (top row) and slots 3-5 get y = 0. For example, slot 4 lands at (0.5, 0), bottom centre.
	/// </summary>
	void ApplyPositionOn (ref RectTransform tf, int index)
	{
		index = index % 6;

		float xScale = (index % 3) * 0.5f;
		float yScale = (2 - index / 3) * 0.5f;
		yScale = (float)(System.Math.Floor (yScale));

		tf.anchorMin = new Vector2 (xScale, yScale);
		tf.anchorMax = new Vector2 (xScale, yScale);
		tf.pivot = new Vector2(xScale, yScale);
		
	}

	/// <summary>
	/// Stores the chosen ID in SelectorUI. For a real level it also carries the LevelMatrix into
	/// the next scene on a LevelPreserver object kept alive by DontDestroyOnLoad. Edit mode loads
	/// the editor scene and select mode loads the player scene; TestMode is reset to 0 on every
	/// click.
	/// </summary>
	public void OnLevelClicked (int levelID, GameObject obj, GameObject frame)
	{
		SelectorUI.levelID = levelID;

		if (levelID != -1)
		{
			LevelMatrix lm = obj.GetComponent<HoverHighlight>().levelData;
			GameObject levelData = new GameObject("LevelPreserver");
			LevelPreserver lp = levelData.AddComponent<LevelPreserver>();
			lp.preservedLevel = lm;
			DontDestroyOnLoad(levelData);
		}

		PlayerPrefs.SetInt("TestMode", 0);
		
		if (editMode)
		{
			SceneManager.LoadScene("LevelEditor");
		}
		else
		{
			SceneManager.LoadScene("LevelPlayer");
		}
	}

	/// <summary>
	/// A levelID of -1 is treated as the create-new-level tile: its frame is lightened here, and
	/// OnHoverLost restores colorAddLevel. Any other ID indexes levelList for the name.
	/// </summary>
	public void OnLevelHovered (int levelID, GameObject obj, GameObject frame)
	{
		if (levelID == -1)
		{
			textHoverTooltip.text = "Create a new level";
			frame.GetComponent<Image>().color = new Color(1,1,1,0.2f);
		}
		else
		{
			textHoverTooltip.text = (editMode ? "Edit " : "Play ") + "level: " + levelList[levelID].levelName;
		}
	}
	
	public void OnHoverLost (int levelID, GameObject obj, GameObject frame)
	{
		textHoverTooltip.text = string.Empty;

		if (levelID == -1)
		{
			frame.GetComponent<Image>().color = colorAddLevel;
		}
	}

	/// <summary>
	/// Only records the target and opens the confirmation popup; the deletion itself is deferred to
	/// DeleteLevel.
	/// </summary>
	public void OnDeleteButtonPress(int levelID, GameObject obj, GameObject frame)
	{
		selectedLevelID = levelID;
		ShowPopup(popupDeleteConfirm);
	}

	/// <summary>
	/// Deletes the selected level's file if it exists, then reloads LevelSelect so the list and
	/// thumbnails are rebuilt from scratch. Does nothing while no level is selected.
	/// </summary>
	public void DeleteLevel()
	{
		if (selectedLevelID != -1)
		{
			string path = levelList[selectedLevelID].fileName;
			if (System.IO.File.Exists (path))
			{
				System.IO.File.Delete (path);
			}
			ClosePopup();
			UnityEngine.SceneManagement.SceneManager.LoadScene("LevelSelect");
		}
	}

	/// <summary>
	/// Moves the popup into view and raises isDialogOpen; ClosePopup reverses both.
	/// </summary>
	public void ShowPopup(GameObject obj)
	{
		obj.GetComponent<RectTransform>().anchoredPosition = 
			new Vector2(
				Screen.width/2 - obj.GetComponent<RectTransform>().rect.width/2, 
				Screen.height/2 - obj.GetComponent<RectTransform>().rect.height/-2
			);
		isDialogOpen = true;
	}

	/// <summary>
	/// Parks the delete popup one screen height below the origin, out of view.
	/// </summary>
	public void ClosePopup()
	{
		popupDeleteConfirm.GetComponent<RectTransform> ().anchoredPosition = 
			new Vector3(0, -Screen.height);
		isDialogOpen = false;
	}
}
