using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/*
 * Attach this script as a Component of a Button.
 * 
 * Assign any normal color variation you like to the normalColor field.
 * Assign any hover color variation you like to the hoverColor field.
 *
*/
public class HoverHighlight : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Color when the mouse isn't hovering over the UI Element.
    /// </summary>
    public Color normalColor;

    /// <summary>
    /// Color when the mouse is hovering over the UI Element.
    /// </summary>
    public Color hoverColor;

    /// <summary>
    /// Color when the left mouse button is pressed.
    /// </summary>
    public Color pressedColor;

    [System.NonSerialized]
    public Camera targetCamera;

    [System.NonSerialized]
    public GameObject levelContainer;

    [System.NonSerialized]
    public int levelID;

    [System.NonSerialized]
    public LevelMatrix levelData;

    [System.NonSerialized]
    public GameObject parentFrame;

    public GameObject thumbSpawner;
    private float rotateSpeed = 40.0f;
    private float angle = 0.0f;
    private bool isRotating;

    /*
     * We use a Set Method to feed our controller script in so we don't
     * get a circular dependency problem
    */
    private ILevelSelectHandler selectHandler;

    void Start()
    {
        /// Set the color to the normal color at the start
        GetComponent<RawImage>().color = normalColor;
        // -1 marks a thumb with no level model, and the delete button is shown only for other IDs.
        if(levelContainer == null)
        {
            levelID = -1;
        }
    }

    void Update()
    {
        if(levelContainer != null)
        {
            if (isRotating)
            {
                SetRotation(angle);
                angle += rotateSpeed * Time.deltaTime;
            }
            else
            {
                SetRotation(angle);
                // When not hovered the angle shrinks by a factor of 1.2 each frame, easing the
                // model back toward zero: 30 becomes 25, then about 20.8. The rate depends on the
                // frame rate.
                angle = angle / 1.2f;
            }

            // This keeps the growing angle within one turn while spinning.
            if (angle > 360.0f)
            {
                angle = angle - 360.0f;
            }
        }
    }
    public void SetLevel(LevelMatrix level)
    {
        levelData = level;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        /// When the mouse hovers over the GameObject, it turns to the color you define
        if (!(thumbSpawner.GetComponent<ThumbSpawner>().isDialogOpen))
        {
            GetComponent<RawImage>().color = hoverColor;
            if (levelContainer != null)
            {
                // Hovering narrows the view from 60 to 50 degrees, zooming in on the model.
                targetCamera.fieldOfView = 50.0f;
            }

            isRotating = true;

            // selectHandler must be set through SetSelectHandler before the first pointer event.
            selectHandler.OnLevelHovered(levelID, gameObject, parentFrame);

            if (levelID != -1)
            { 
                transform.FindChild("ButtonDelete").gameObject.SetActive(true);
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        /// When the mouse stops hovering over the GameObject, it turns to this color (normal color)
        if (!(thumbSpawner.GetComponent<ThumbSpawner>().isDialogOpen))
        {
            GetComponent<RawImage>().color = normalColor;
            if (levelContainer != null)
            {
                targetCamera.fieldOfView = 60.0f;
            }

            isRotating = false;

            selectHandler.OnHoverLost(levelID, gameObject, parentFrame);

            transform.FindChild("ButtonDelete").gameObject.SetActive(false);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!(thumbSpawner.GetComponent<ThumbSpawner>().isDialogOpen))
        {
            GetComponent<RawImage>().color = pressedColor;

            /*
                * The select handler interface receives the events of this
                * component and decides what happens when a level is selected.
                */
            selectHandler.OnLevelClicked(levelID, gameObject, parentFrame);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // This is not gated by the dialog check, so releasing always restores the hover color.
        GetComponent<RawImage>().color = hoverColor;
    }

    public void OnDeleteButtonClicked()
    {
        // This resets color, zoom and spin and hides the delete button before the handler acts.
        // The event data is never read, so null is accepted.
        OnPointerExit(null);

        selectHandler.OnDeleteButtonPress(levelID, gameObject, parentFrame);
    }

    private void SetRotation(float angle)
    {
        levelContainer.transform.rotation = Quaternion.AngleAxis(angle, Vector3.up);
    }

    /*
     * We use a Set Method to feed our controller script in so we don't
     * get a circular dependency problem
    */
    public void SetSelectHandler(ILevelSelectHandler handler)
    {
        selectHandler = handler;
    }
}
