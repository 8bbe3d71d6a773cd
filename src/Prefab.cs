/*
 * Loads a prefab instance asynchronously, adds a component of type T to it and leaves the instance
 * inactive. Clean can be called before or after the load; either Clean or the load callback then
 * destroys that component.
 */
using UnityEngine;

public class Prefab
{
    private Component _component;
    private bool _active = true;

    public static Prefab Initialize()
    {
        var prefab = new Prefab();
        return prefab;
    }

    public Prefab CreateComponent<T>(string prefabName, Transform parent, Vector3 localPosition, Vector3 scale) where T : Component
    {
        PrefabUtils.GetGameObjectAsync(prefabName, p =>
        {
            _component = p.AddComponent<T>();
            _component.gameObject.SetActive(false);
            if (_active)
            {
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
        // Setting _active first means a load that is still pending destroys its component when it
        // arrives.
        _active = false;
        if (_component == null)
        {
            return;
        }
        GameObject.Destroy(_component);
        _component = null;
    }
}
