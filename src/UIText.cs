using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Text whose look comes from a text style: setting StyleName applies that style's font, size,
/// colour, stroke (an Outline, or the Shadow-based outline effect already on the object) and
/// shadow. A style name set on the prefab is applied when the text wakes.
/// </summary>
public class UIText : Text
{
    public static TextStyleFactory textStyleFactory;

    [SerializeField] private string m_StyleName;

    public string StyleName
    {
        get { return m_StyleName; }
        set
        {
            m_StyleName = value;
            ApplyStyle();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        if (!string.IsNullOrEmpty(m_StyleName))
        {
            ApplyStyle();
        }
    }

    /// <summary>
    /// Before the factory is installed, or for a code it does not know, the text keeps its look.
    /// </summary>
    private void ApplyStyle()
    {
        if (textStyleFactory == null || string.IsNullOrEmpty(m_StyleName))
        {
            return;
        }
        TextStyle style = textStyleFactory.GetStyle(m_StyleName);
        if (style == null)
        {
            Debug.LogWarning("Text style not found: " + m_StyleName);
            return;
        }

        Font styleFont = textStyleFactory.GetFont(style.fontId);
        if (styleFont != null)
        {
            font = styleFont;
        }
        if (style.fontSize > 0)
        {
            fontSize = style.fontSize;
        }
        color = TextStyle.ParseColor(style.color);

        Color effectColor = TextStyle.ParseColor(style.strokeColor);
        SetEffect(true, TextStyle.ParseDistance(style.strokeEffectDistance), effectColor);
        SetEffect(false, TextStyle.ParseDistance(style.shadowEffectDistance), effectColor);
    }

    /// <summary>
    /// The stroke is any Shadow subclass on the object (Outline or another outline effect), the
    /// shadow a plain Shadow. A zero distance turns the effect off; one is added only when needed.
    /// </summary>
    private void SetEffect(bool _stroke, Vector2 _distance, Color _color)
    {
        Shadow effect = null;
        foreach (Shadow s in GetComponents<Shadow>())
        {
            if ((s.GetType() != typeof(Shadow)) == _stroke)
            {
                effect = s;
                break;
            }
        }
        if (_distance == Vector2.zero)
        {
            if (effect != null)
            {
                effect.enabled = false;
            }
            return;
        }
        if (effect == null)
        {
            effect = _stroke ? gameObject.AddComponent<Outline>() : gameObject.AddComponent<Shadow>();
        }
        effect.enabled = true;
        effect.effectColor = _color;
        effect.effectDistance = _distance;
    }
}
