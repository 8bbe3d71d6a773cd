/*
 * Gives each MonoBehaviour subclass T one shared component, reached through Instance(). The first
 * call adopts an existing T in the scene or else adds one to a GameObject named after T, then
 * caches it in the static field. OnDestroy clears the cache, so a later call starts over.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    protected static T instance;

    protected MonoSingleton()
    {
    }

    public static T Instance()
    {
        if (instance == null)
        {
            // Keeps the first T found and destroys the GameObjects of the rest at once;
            // DontDestroyOnLoad is applied only on the creation path below.
            T[] ts = FindObjectsOfType<T>();
            for (int i = 0; i < ts.Length; i++)
            {
                if (i >= 1)
                {
                    DestroyImmediate(ts[i].gameObject);
                }
                else
                {
                    instance = ts[i];
                }
            }

            if (instance != null)
            {
                return instance;
            }

            string name = typeof(T).Name;
            GameObject gameObj = GameObject.Find(name);
            if (gameObj == null)
            {
                gameObj = new GameObject(name);
            }
            instance = gameObj.AddComponent<T>();
            DontDestroyOnLoad(gameObj);
        }

        return instance;
    }

    /// <summary>
    /// Destroying the cached instance destroys its GameObject and clears the cache. The
    /// next Instance() call creates a new one.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (instance != this)
        {
            return;
        }

        if (instance != null)
        {
            GameObject.Destroy(instance.gameObject);
        }

        instance = null;
    }
}
