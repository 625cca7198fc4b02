/*
 * Animates a UI element on selection and pointer input. The element starts collapsed to zero
 * height; OnEnter tweens its local Y scale up to 1 and then messages a callback on another object,
 * and OnExit collapses it again. Pointer down selects the object in the event system taken from
 * Global.system, pointer up and exit clear that selection, and re-entering while still pressed
 * selects it again. The event system's select and deselect events then swap the sprite and tween
 * the scale between rate and one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonAnimation : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    public Image image;
    public Sprite selectSprite;
    public float rate = 1.2f;

    private Sprite preSprite;
    /// <summary>
    /// Refreshed from the Button's interactable flag on each pointer down; while false, select and
    /// deselect leave the sprite and scale alone.
    /// </summary>
    private bool isButton = true;

    EventSystem system;
    private bool isSelect;

    public float duration = 0.3f;
    // Use this for initialization
    void Start()
    {
        system = Global.system;
        // Collapses Y to zero so OnEnter can grow the element from a flat line.
        transform.localScale = new Vector3(1, 0, 1);

        if (image == null)
        {
            image = GetComponent<Image>();
        }

        isSelect = false;
    }


    public void OnEnter(GameObject go, string callback)
    {
        iTween.ScaleTo(gameObject, iTween.Hash( "y", 1f, "time", duration, "islocal", true, "ignoretimescale", true,
            "oncompletetarget",go, "oncomplete", callback));
    }

    public void OnExit()
    {
        transform.localScale = new Vector3(1, 0, 1);
        isSelect = false;
    }


    #region Implementation

    public void OnSelect(BaseEventData eventData)
    {
        if (!isButton)
            return;

        if (selectSprite != null)
        {
            preSprite = image.sprite;
            image.sprite = selectSprite;
        }
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * rate, "time", 0.2f, "ignoretimescale", true));

    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (!isButton)
            return;

        if (preSprite != null)
        {
            image.sprite = preSprite;
        }

        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "ignoretimescale", true));

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (GetComponent<Button>() != null)
        {   
            isButton = GetComponent<Button>().interactable;
        }

        isSelect = true;
        system.SetSelectedGameObject(gameObject);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isSelect = false;
        system.SetSelectedGameObject(null);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        system.SetSelectedGameObject(null);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // isSelect is true only between pointer down and pointer up, so moving back onto the
        // element while pressed restores the selection that OnPointerExit cleared.
        if (isSelect)
            system.SetSelectedGameObject(gameObject);
    }


    #endregion
}
