using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle map's background: its image on this object's Image.
/// </summary>
public class SceneMap : CustomComponent, ISceneMap
{
    private Image _background;

    protected override void InitComponent()
    {
        _background = GetComponent<Image>();
        if (_background == null)
        {
            _background = gameObject.AddComponent<Image>();
        }
    }

    public void UpdateBackground(string imgName)
    {
        UIUtils.SetSprite(_background, imgName);
    }

    // Road blocks are units of their own (BarrierGroup) in this version, not background images.
    public void UpdateRoadBlockImages()
    {
    }

    public void CleanBackground()
    {
        _background.sprite = null;
    }
}
