using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One row of text_style.csv: the look a UIText takes from its StyleName. A code such as
/// "1_36_C001_4_C005" names font 1, size 36, colour C001 and a stroke of 4 in colour C005; the row
/// holds the values themselves.
/// </summary>
public class TextStyle : CModel
{
    public string code { get; set; }
    public int fontId { get; set; }
    public int fontSize { get; set; }
    // Colours are hex texts, "#RRGGBB" or "#RRGGBBAA" (the '#' may be left out).
    public string color { get; set; }
    public string strokeColor { get; set; }
    // A distance is "x,y", or one number n for (n, -n); empty or 0 means no effect.
    public string strokeEffectDistance { get; set; }
    public string shadowEffectDistance { get; set; }

    public TextStyle()
    {
    }

    /// <summary>
    /// White when the text is empty or not a colour.
    /// </summary>
    public static Color ParseColor(string _value)
    {
        Color result = Color.white;
        if (string.IsNullOrEmpty(_value))
        {
            return result;
        }
        string hex = _value.Trim().TrimStart('#');
        uint rgba;
        if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgba))
        {
            return result;
        }
        if (hex.Length == 6)
        {
            rgba = (rgba << 8) | 0xFF;
        }
        return new Color32((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
    }

    /// <summary>
    /// Zero when the text is empty or not a distance.
    /// </summary>
    public static Vector2 ParseDistance(string _value)
    {
        if (string.IsNullOrEmpty(_value))
        {
            return Vector2.zero;
        }
        string[] parts = _value.Split(new[] { ',', '|', ';' }, StringSplitOptions.RemoveEmptyEntries);
        float x, y;
        if (parts.Length == 0 || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
        {
            return Vector2.zero;
        }
        if (parts.Length < 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        {
            y = -x;
        }
        return new Vector2(x, y);
    }
}
