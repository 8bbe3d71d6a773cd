using UnityEngine;

/// <summary>
/// A layer of the battle map (below the map, weather, floating) holding one animation prefab by
/// name; an empty name leaves the layer empty.
/// </summary>
public class MapAnimationLayer : CustomComponent
{
    private string _prefabName = string.Empty;

    public void SetAnimationPrefab(string prefabName)
    {
        if (_prefabName == prefabName)
        {
            return;
        }
        _prefabName = prefabName;
        transform.DestroyChildren();
        if (string.IsNullOrEmpty(prefabName))
        {
            return;
        }
        PrefabUtils.GetGameObjectAsync(prefabName, go =>
        {
            go.transform.SetParent(transform, false);
        });
    }
}
