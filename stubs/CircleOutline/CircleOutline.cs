// Stand-in of CircleOutline (the public uGUI text-outline effect, a global class), not its code: a
// Shadow that would draw its copies on circleCount circles around the text, firstSample copies on
// the first and sampleIncrement more on each next one. Nothing is drawn; the settings are kept
// (at least one circle, no negative counts) and copied by Instantiate.
using System;
using UnityEngine;
using UnityEngine.UI;

public class CircleOutline : Shadow
{
    [SerializeField] int m_circleCount = 2, m_firstSample = 4, m_sampleIncrement = 2;

    public int circleCount { get => m_circleCount; set => m_circleCount = Math.Max(1, value); }
    public int firstSample { get => m_firstSample; set => m_firstSample = Math.Max(0, value); }
    public int sampleIncrement { get => m_sampleIncrement; set => m_sampleIncrement = Math.Max(0, value); }
}
