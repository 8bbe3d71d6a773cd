/*
 * When the app loads, a single persistent "APIGame" object holding Main is created, and global
 * lighting, frame rate, touch and sleep settings are applied. In Main.Awake, downloaded hotfix
 * data is cleared when the bundled version is newer than the recorded one. The game assembly is
 * then loaded from the downloaded "euclid_sc" file, with symbols when they are present, or taken
 * from the current assembly if no file exists. Finally, LaunchScene is attached to the launch
 * canvas, and it reads the assembly through Instance.DllAssembly.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;

public class Main : MonoBehaviour
{
    private static Main _instance;
    private Assembly _dllAssembly;

    [RuntimeInitializeOnLoadMethod]
    static void InitializeOnLoad()
    {
        Debug.Log("Main - InitializeOnLoad");
        Init();
        RenderSettings.ambientMode = AmbientMode.Flat;
        RenderSettings.ambientLight = Color.white;
        Application.targetFrameRate = 30;
        Input.multiTouchEnabled = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public static void Init()
    {
        // Finding an existing object by name makes repeated calls add nothing.
        var api = GameObject.Find("APIGame");
        if (api != null)
        {
            return;
        }

        api = new GameObject("APIGame");
        _instance = api.AddComponent<Main>();
        DontDestroyOnLoad(api);
    }

    void Awake()
    {
        // Must run before the assembly path is checked, because it may delete the downloaded
        // folder that holds an older assembly.
        UpdatePersistentData();

        var dllPath = System.IO.Path.Combine(Hotfix.downloadedPath, "euclid_sc");

        if (System.IO.File.Exists(dllPath))
        {
            var mdb = System.IO.Path.Combine(Hotfix.downloadedPath, "euclid_sc.mdb");
            if (System.IO.File.Exists(mdb))
            {
                // The second byte array is the symbol file, loaded alongside the assembly.
                _dllAssembly = Assembly.Load(System.IO.File.ReadAllBytes(dllPath), System.IO.File.ReadAllBytes(mdb));
            }
            else
            {
                _dllAssembly = Assembly.Load(System.IO.File.ReadAllBytes(dllPath));
            }
        }
        else
        {
            _dllAssembly = AssemblyUtils.GetCurrentAssembly();
        }

        InitializeILRuntime();

        var norrorixCanvas = GameObject.Find("LaunchCanvas");
        norrorixCanvas.AddComponent<LaunchScene>();
    }

    private void UpdatePersistentData()
    {
        var persistentVersionFile = System.IO.Path.Combine(Application.persistentDataPath, "v");
        System.Version persistentVersion = null;
        if (System.IO.File.Exists(persistentVersionFile))
        {
            try
            {
                // A file that is unreadable or unparsable is logged and treated as version 0.0.
                persistentVersion = new System.Version(System.IO.File.ReadAllText(persistentVersionFile).Trim());
            }
            catch (System.Exception ex)
            {
                Log.Warn("Read version file failed!", ex);
            }
        }

        persistentVersion = persistentVersion ?? new System.Version(0, 0);
        System.Version currentVersion = new System.Version(UnityEngine.Resources.Load<TextAsset>("v").text.Trim());
        // For example, bundled 1.2 against recorded 1.1 deletes the downloads and the hotfix
        // record; equal versions keep them.
        if (currentVersion > persistentVersion)
        {
            // update persistent data
            if (System.IO.Directory.Exists(Hotfix.downloadedPath))
            {
                System.IO.Directory.Delete(Hotfix.downloadedPath, true);
            }

            if (System.IO.File.Exists(Hotfix.hotfixRecordFile))
            {
                System.IO.File.Delete(Hotfix.hotfixRecordFile);
            }

            // Recording the bundled version makes later launches skip the cleanup until a newer
            // build is installed.
            System.IO.File.WriteAllText(persistentVersionFile, currentVersion.ToString());
        }
    }

    private void InitializeILRuntime()
    {
        Log.Debug("InitializeILRunTime: " + _dllAssembly);
    }

    public static Main Instance
    {
        get
        {
            return _instance;
        }
    }
    public Assembly DllAssembly
    {
        get
        {
            return _dllAssembly;
        }
    }
}
