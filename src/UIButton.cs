using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's button: a Button with its label (buttonText), a scale while pressed (touchedScale,
/// 1 for none) and a red dot badge (redPoint).
/// </summary>
public class UIButton : Button
{
    /// <summary>
    /// The button's scale while a finger is down on it, relative to its scale before the press.
    /// </summary>
    public float touchedScale = 0.95f;

    [SerializeField] private Text m_ButtonText;
    [SerializeField] private GameObject m_RedPoint;

    private bool _pressed;
    private Vector3 _scaleBeforePress;

    /// <summary>
    /// The label set on the prefab, or else the first Text under the button.
    /// </summary>
    public Text buttonText
    {
        get
        {
            if (m_ButtonText == null)
            {
                Text[] labels = GetComponentsInChildren<Text>(true);
                m_ButtonText = labels.Length > 0 ? labels[0] : null;
            }
            return m_ButtonText;
        }
    }

    /// <summary>
    /// Shows or hides the badge: the object set on the prefab, or else a child named "RedPoint",
    /// made (an Image at the top right corner) the first time the badge is shown.
    /// </summary>
    public bool redPoint
    {
        get { return m_RedPoint != null && m_RedPoint.activeSelf; }
        set
        {
            if (m_RedPoint == null)
            {
                Transform found = transform.Find("RedPoint");
                if (found != null)
                {
                    m_RedPoint = found.gameObject;
                }
                else if (value)
                {
                    m_RedPoint = CreateRedPoint();
                }
                else
                {
                    return;
                }
            }
            m_RedPoint.SetActive(value);
        }
    }

    private GameObject CreateRedPoint()
    {
        GameObject go = new GameObject("RedPoint");
        go.layer = gameObject.layer;
        Image dot = go.AddComponent<Image>();
        dot.color = Color.red;
        dot.raycastTarget = false;
        RectTransform rt = dot.rectTransform;
        rt.SetParent(transform, false);
        rt.anchorMin = rt.anchorMax = Vector2.one;
        rt.sizeDelta = new Vector2(30, 30);
        rt.anchoredPosition = Vector2.zero;
        return go;
    }

    /// <summary>
    /// Swaps sprites on the target image for the highlighted, pressed and disabled states.
    /// </summary>
    public void SetSpriteSwapTransition(Sprite _highlighted, Sprite _pressed, Sprite _disabled)
    {
        transition = Transition.SpriteSwap;
        SpriteState state = spriteState;
        state.highlightedSprite = _highlighted;
        state.pressedSprite = _pressed;
        state.disabledSprite = _disabled;
        spriteState = state;
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (_pressed || !IsActive() || !IsInteractable())
        {
            return;
        }
        _pressed = true;
        _scaleBeforePress = transform.localScale;
        transform.localScale = _scaleBeforePress * touchedScale;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        Release();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Release();
    }

    private void Release()
    {
        if (!_pressed)
        {
            return;
        }
        _pressed = false;
        transform.localScale = _scaleBeforePress;
    }
}
