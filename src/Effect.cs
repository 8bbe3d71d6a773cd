/*
 * Wraps one asynchronously loaded GameObject. CreateEffect or CreatePrefab starts the load and
 * returns at once; when the object arrives it is parented, scaled, positioned and activated. Clean
 * may be called before or after the load, and the _active flag makes an object that arrives after
 * Clean be destroyed instead of shown.
 */
using UnityEngine;

public class Effect
{
    private GameObject _effect;
    private bool _active = true;

    public static Effect Initialize()
    {
        var effect = new Effect();
        return effect;
    }

    public Effect CreateEffect(string effectName, Transform parent, string layer, Vector3 localPosition, Vector3 scale)
    { 
        // Only this variant applies a layer to the object tree, through UIUtils.SetTransforLayer.
        PrefabUtils.GetGameObjectAsync(effectName, effect =>
        {
            _effect = effect;
            // The object stays inactive until it has been parented and placed.
            _effect.SetActive(false);
            if (_active)
            {
                UIUtils.SetTransforLayer(_effect, layer, true);
                _effect.transform.SetParent(parent, false);
                _effect.transform.localScale = scale;
                _effect.transform.localPosition = localPosition;
                _effect.SetActive(true);
            }
            else
            {
                Clean();
            }
        });

        return this;
    }

    public Effect CreatePrefab(string prefabName, Transform parent, Vector3 localPosition, Vector3 scale)
    {
        PrefabUtils.GetGameObjectAsync(prefabName, effect =>
        {
            _effect = effect;
            _effect.SetActive(false);
            if (_active)
            {
                _effect.transform.SetParent(parent, false);
                _effect.transform.localScale = scale;
                _effect.transform.localPosition = localPosition;
                _effect.SetActive(true);
            }
            else
            {
                Clean();
            }
        });

        return this;
    }

    public void Clean()
    {
        // Clearing _active first covers a load that is still pending: its callback will see false
        // and destroy the object.
        _active = false;
        if (_effect == null)
        {
            return;
        }
        GameObject.Destroy(_effect);
        _effect = null;
    }


}
