/*
 * Loads the "Main" scene asynchronously; when a scene finishes loading, it unsubscribes, takes the
 * game assembly held by Main and attaches that assembly's Euclid type to Main's object. It also
 * keeps a reflected handle to Euclid's static GetDeviceToken, so incoming tokens can be forwarded
 * to it.
 */
using System.Reflection;
using superFunction;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LaunchScene : MonoBehaviour
{
    static Assembly _dllAssembly;

    private void Start()
    {
        //启动游戏,把游戏逻辑代码装载进来
        Log.Debug("LaunchScene.Start...");
        // The handler is subscribed before the load starts, so the completion event cannot be
        // missed.
        SceneManager.sceneLoaded += OnSceneLoaded;
        SceneManager.LoadSceneAsync("Main");
    }

    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Log.Debug("Main scene loaded!~");
        // Unsubscribing makes the handler run for the first loaded scene only.
        SceneManager.sceneLoaded -= OnSceneLoaded;
        OnDllLoad();
    }

    static void OnDllLoad()
    {
        _dllAssembly = Main.Instance.DllAssembly;
        if (_dllAssembly != null)
        {
            Debug.Log("Load dll suc!");

            // The type is looked up by its bare name, without a namespace.
            var type = _dllAssembly.GetType("Euclid");
            Main.Instance.gameObject.AddComponent(type);
            //使用反射获取方法
            getTokenMethod = type.GetMethod("GetDeviceToken");
        }
        else
        {
            Debug.LogError("Load dll failed!");
        }
    }

    //参数传递直接写不再重新序列化对象
    static System.Reflection.MethodInfo getTokenMethod;
    public static void GetDeviceToken(string token)
    {
        // The target is null because the method is static; the call works only after OnDllLoad has
        // found the type.
        getTokenMethod.Invoke(null, new object[] { token });
    }
}
