/*
 * Makes a UI element behave as a button that tints while it is pressed and reports clicks as named
 * menu events. HandleInfo applies a ButtonInfo's title, colour, event name and highlight flag, and
 * Setup also parents the button. The pointer handlers share _pressing and _baseColor: a press
 * darkens the image, and a release or pointer exit restores it. A click sends the current Event
 * string through EventManager. OnRenderObject keeps a BoxCollider2D the same size as the
 * RectTransform and adds the collider if it is missing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using StaticData;

public class FBUIButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public TextMeshProUGUI TitleObj;
    public Image ImageObj;
    public GameObject ActiveIcon;
    public string OverridenEvent;

    private bool _pressing;
    /// <summary>
    /// Assigning a Vector3 to a Vector4 leaves w at 0, so subtracting this from white gives (0.8,
    /// 0.8, 0.8, 1): darker, with alpha unchanged.
    /// </summary>
    private Vector4 _fadedColor = new Vector3(0.2f, 0.2f, 0.2f);
    private Vector4 _baseColor = Color.white;

    private string Event { get; set; }
    private RectTransform rTransform { get; set; }
    private RectTransform boxCollider { get; set; }
    private Animator Anim { get; set; }
    

    public void Awake()
    {
        // Event keeps this value only until HandleInfo runs, because HandleInfo overwrites Event
        // with the ButtonInfo's event name.
        if (!string.IsNullOrEmpty(OverridenEvent))
        {
            Event = OverridenEvent;
        }

        if (ImageObj == null)
        {
            ImageObj = GetComponent<Image>();
        }
        if (Anim == null)
        {
            Anim = GetComponent<Animator>();
        }
    }

    public void OnRenderObject()
    {
        // This runs on every render, so the collider follows any later change to the rect's size.
        BoxCollider2D collider = GetComponent<BoxCollider2D>();
        if (collider == null)
        {
            collider = gameObject.AddComponent<BoxCollider2D>();
        }
        rTransform = GetComponent<RectTransform>();
        collider.size = new Vector2(rTransform.rect.width, rTransform.rect.height);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _pressing = true;
        if (ImageObj)
        {
            // The tint is taken from _baseColor, so after HandleInfo a pressed button is its own
            // colour less 0.2 in each RGB channel.
            ImageObj.color = _baseColor - _fadedColor;
        }

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _pressing = false;
        if (ImageObj)
        {
            ImageObj.color = _baseColor;
        }
    }

    private void OnMouseEnter()
    {
        // The button darkens again on re-entry only if the press that started on it is still held.
        if (ImageObj && _pressing)
        {
            ImageObj.color = _baseColor - _fadedColor;
        }

    }

    public void OnMouseExit()
    {
        ImageObj.color = _baseColor;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        _pressing = false;
        EventManager.Instance.DispatchMenuEvent(this, new MenuEventArgs { EventName = Event });
    }

    public void Setup(ButtonInfo buttonInfo, Transform baseContainer)
    {
        HandleInfo(buttonInfo);
        // Buttons whose ButtonInfo has no container go under the shared baseContainer.
        transform.SetParent(buttonInfo.Container != null ? buttonInfo.Container : baseContainer);
    }

    public void HandleInfo(ButtonInfo buttonInfo)
    {
        Color myColor = buttonInfo.GetColor();

        if (TitleObj)
        {
            TitleObj.text = buttonInfo.Title;
        }

        if (ImageObj)
        {
            // _baseColor changes only when there is an image, so release and exit restore this
            // colour and not white.
            _baseColor = myColor;
            ImageObj.color = myColor;
        }

        if (TitleObj && ImageObj)
        {
            // A light background (brightness over 0.5) gets black text and a dark one gets white,
            // so the title stays readable.
            TitleObj.color = (StaticData.Data.GetBrightness(buttonInfo.Color) > 0.5) ? Color.black : Color.white;
        }

        Event = buttonInfo.EventName;
        ActiveIcon.SetActive(buttonInfo.Showcasing);
    }
}
