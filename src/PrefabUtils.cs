/*
 * Wraps GameObjectFactory to fetch prefab instances by name. Every path lowercases the name first
 * and calls Release on that name right after the factory returns, or inside the async callback,
 * before the object goes back to the caller.
 */
using System;
using static Game;
using UnityEngine;

/// <summary>
/// 预制工具
/// </summary>
public static class PrefabUtils
{
    /// <summary>
    /// 获取物体
    /// </summary>
    public static GameObject GetGameObject(string prefabName)
    {  
        // Names are lowercased, so "HeroPanel" and "heropanel" load the same prefab.
        prefabName = prefabName.ToLower();
        Log.Debug("prefabName =================>",prefabName);
        var go = GameObjectFactory.GetGameObject(prefabName, null);
        GameObjectFactory.Release(prefabName); //在5.5之前，不需要做release操作；在5.5之后需要主动进行release
        // A missing prefab is logged, and null is still returned to the caller.
        if (go == null)
        {
            Log.Error("Prefab not found:", prefabName);
        }

        return go;
    }
    
    
    public static void GetGameObjectAsync(string prefabName, Action<GameObject> handler)
    {
        prefabName = prefabName.ToLower();
        GameObjectFactory.GetGameObject(prefabName, (go) =>
        {
            // Release runs before the caller's handler gets the object.
            GameObjectFactory.Release(prefabName);
            handler.Invoke(go);
        });
    }

    public static T Instantial<T>(string prefabName) where T:Component
    {
        GameObject go = GetGameObject(prefabName);
        // Loads the prefab through GetGameObject, then adds a new component of type T to it and
        // returns that component.
        return go.AddComponent<T>();
    }
    
    public static T Instantial<T>(GameObject go) where T:Component
    {
        return go.AddComponent<T>();
    }

    public static GameObject GetOnceGameObject(string prefabName)
    {
        prefabName = prefabName.ToLower();
        // Same flow as GetGameObject but calls the factory's GetOnceGameObject.
        var go = GameObjectFactory.GetOnceGameObject(prefabName, null);
        GameObjectFactory.Release(prefabName);   //在5.5之前，不需要做release操作；在5.5之后需要主动进行release
        if (go == null)
        {
            Log.Error("Prefab not found:", prefabName);
        }

        return go;
    }

}
