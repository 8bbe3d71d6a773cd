/*
 * Holds the game's shared services as static properties that any code can reach through Game. Init
 * must run first with the hosting MonoBehaviour. It builds the event, language, sound, timer,
 * HTTP, view, view-model and tips managers, and until then those properties are null. The WWW,
 * asset, bundle and object-factory accessors forward to those libraries' own singletons, while the
 * Android activity is looked up once and cached.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using MelneMex;
using wwwManager;
using assetManager;
using assetBundleManager;
using gameObjectFactory;

public class Game
{
	private static AndroidJavaObject _activity;

	public Game ()
	{
	}

	public static MonoBehaviour Mono { get; private set; }
	public static HttpManager HttpManager { get; private set; }
	public static EventDispatcher EventDispatcher { get; private set; }
	public static LanguageManager LanguageManager { get; private set; }
	public static SoundManager SoundManager { get; private set; }
	public static TimerManager TimerManager { get; private set; }
	public static ViewManager ViewManager { get; private set; }
	public static ViewModelManager ViewModelManager { get; private set; }
	public static TipsManager TipsManager { get; private set; }
	public static DDNAManager DDNAManager { get; set; }
	public static TPSDK sdk { 
		get { 
			return SDKFactory.SDK; 
		}
	}

	public static AndroidJavaObject activity {
		get {
			// The activity is fetched through UnityPlayer.currentActivity on first use and reused
			// afterwards, which only works on an Android player.
			if (_activity != null) {
				return _activity;
			}
			var unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			return _activity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		}
	}

	public static void Exit ()
	{
		// Killing the current process inside the editor would end the editor itself, so there only
		// a warning is logged.
		if (Application.isEditor) {
			Log.Warn ("Exit Application.");
		} else {
			System.Diagnostics.Process.GetCurrentProcess ().Kill ();
		}
	}

	public static void Restart ()
	{
		Log.Debug ("Restarting...");
		activity.Call ("Restart", 200);
	}

	public static void UploadUnityLog ()
	{

		// Needs Init to have run and a Euclid component on Mono's GameObject, otherwise this
		// dereferences null.
		Euclid euclidInstance = Mono.GetComponent<Euclid> ();
		euclidInstance.TurnOnRecordLog ();
	}

	public static WWWManager WWWManager {
		get { return wwwManager.WWWManager.Instance; }
	}

	public static AssetManager AssetManager {
		get { return assetManager.AssetManager.Instance; }
	}

	public static AssetBundleManager AssetBundleManager {
		get { return assetBundleManager.AssetBundleManager.Instance; }
	}

	public static GameObjectFactory GameObjectFactory {
		get { return gameObjectFactory.GameObjectFactory.Instance; }
	}

	public static void Init (MonoBehaviour mono)
	{
		Mono = mono;

		EventDispatcher = new EventDispatcher ();
		LanguageManager = new LanguageManager ();
		SoundManager = new SoundManager (0.35f, 0.8f);
		TimerManager = new TimerManager ();
		HttpManager = new HttpManager ();
		ViewManager = new ViewManager ();
		ViewModelManager = new ViewModelManager ();
		TipsManager = new TipsManager ();
	}

	#region 本地化相关方法

	public static LocalText LOC (string key, params object[] args)
	{
		return LanguageManager.localization.Get (key, args);
	}

	public static string LOC_TEXT (string key, params object[] args)
	{
		return LanguageManager.localization.GetText (key, args);
	}

	public static string LOC_TEXT_N (string key, params object[] args)
	{
		// Turns each two-character backslash-n sequence in the localized text into a real line
		// break, so "A\nB" becomes two lines.
		return LOC_TEXT (key, args).Replace ("\\n", "\n");
	}

	#endregion
}
