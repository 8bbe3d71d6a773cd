using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The text styles by code and the fonts by id that UIText applies; Euclid fills it once the font
/// bundle is loaded.
/// </summary>
public class TextStyleFactory : SingletonBase<TextStyleFactory>
{
    private Dictionary<string, TextStyle> _styles = new Dictionary<string, TextStyle>();
    private Dictionary<int, Font> _fonts = new Dictionary<int, Font>();

    public void SetStyles(Dictionary<string, TextStyle> _styleDic)
    {
        _styles = _styleDic ?? new Dictionary<string, TextStyle>();
    }

    public void SetFonts(Dictionary<int, Font> _fontDic)
    {
        _fonts = _fontDic ?? new Dictionary<int, Font>();
    }

    public TextStyle GetStyle(string _code)
    {
        TextStyle style;
        return _code != null && _styles.TryGetValue(_code, out style) ? style : null;
    }

    public Font GetFont(int _id)
    {
        Font font;
        return _fonts.TryGetValue(_id, out font) ? font : null;
    }
}
