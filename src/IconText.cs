using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UIText with inline icons: each "&lt;img src=NAME scale=S /&gt;" in its text shows the sprite
/// NAME, loaded through the static loadCallBack, on an Image child of the text sized S times the
/// sprite (or S times the font size while the sprite has no size). Icon children are reused from
/// one text to the next; spare ones are hidden.
/// </summary>
public class IconText : UIText
{
    public static Action<string, Action<Sprite>> loadCallBack;

    private static readonly Regex ImgTag = new Regex(@"<img\s+src=([^\s/>]+)(?:\s+scale=([0-9.]+))?\s*/?>", RegexOptions.Compiled);

    [SerializeField] private List<Image> m_Icons = new List<Image>();

    // A prefab's texts (never awake) make no icons; their copies make them when they wake.
    [NonSerialized] private bool _awake;

    public override string text
    {
        get { return base.text; }
        set
        {
            base.text = value;
            if (_awake)
            {
                RefreshIcons();
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        _awake = true;
        RefreshIcons();
    }

    private void RefreshIcons()
    {
        MatchCollection tags = ImgTag.Matches(m_Text);
        m_Icons.RemoveAll(icon => icon == null);
        for (int i = 0; i < tags.Count; i++)
        {
            if (i == m_Icons.Count)
            {
                m_Icons.Add(CreateIcon());
            }
            float scale;
            if (!float.TryParse(tags[i].Groups[2].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out scale))
            {
                scale = 1f;
            }
            ShowIcon(m_Icons[i], tags[i].Groups[1].Value, scale);
        }
        for (int i = tags.Count; i < m_Icons.Count; i++)
        {
            m_Icons[i].gameObject.SetActive(false);
        }
    }

    private Image CreateIcon()
    {
        GameObject go = new GameObject("Icon");
        go.layer = gameObject.layer;
        Image icon = go.AddComponent<Image>();
        icon.raycastTarget = false;
        go.transform.SetParent(transform, false);
        return icon;
    }

    /// <summary>
    /// A load that comes back after the icon was given another sprite name is dropped.
    /// </summary>
    private void ShowIcon(Image _icon, string _spriteName, float _scale)
    {
        _icon.gameObject.SetActive(true);
        _icon.name = "Icon_" + _spriteName;
        _icon.sprite = null;
        Resize(_icon, _scale);
        if (loadCallBack == null)
        {
            return;
        }
        string iconName = _icon.name;
        loadCallBack(_spriteName, (Sprite sp) =>
        {
            if (_icon == null || _icon.name != iconName)
            {
                return;
            }
            _icon.sprite = sp;
            Resize(_icon, _scale);
        });
    }

    private void Resize(Image _icon, float _scale)
    {
        Vector2 size = _icon.sprite != null ? _icon.sprite.rect.size : Vector2.zero;
        if (size.x <= 0f || size.y <= 0f)
        {
            size = new Vector2(fontSize, fontSize);
        }
        _icon.rectTransform.sizeDelta = size * _scale;
    }
}
