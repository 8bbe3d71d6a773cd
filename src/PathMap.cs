using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The layer of the move path on the battle map: an image (sprite "Path") on each tile of the path
/// after the origin.
/// </summary>
public class PathMap : CustomComponent
{
    private readonly List<Image> _pathImages = new List<Image>();

    public void UpdatePath(List<Vector5> path, Vector5 origin)
    {
        HidePathImages();
        int shown = 0;
        foreach (var point in path)
        {
            if (point.EqualWith(origin))
            {
                continue;
            }
            if (shown == _pathImages.Count)
            {
                var image = new GameObject("Path").AddComponent<Image>();
                image.transform.SetParent(transform, false);
                image.raycastTarget = false;
                UIUtils.SetSprite(image, "Path");
                _pathImages.Add(image);
            }
            var pathImage = _pathImages[shown++];
            pathImage.transform.localPosition = CombatUtils.TilePointToLocalPoint(point);
            pathImage.gameObject.SetActive(true);
        }
    }

    public void HidePathImages()
    {
        foreach (var image in _pathImages)
        {
            image.gameObject.SetActive(false);
        }
    }
}
