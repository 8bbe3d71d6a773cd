// Stand-in of the Facebook SDK for Unity (Facebook.Unity), not its code: the calls the game makes,
// each logged (UnityEngine.Debug.Log) and nothing sent. Init completes (the SDK's setup is local),
// but no one can log in here: a login answers, like the SDK, on a later frame, with a result that is
// cancelled and has no access token, so FB.IsLoggedIn stays false; a share answers cancelled too.
// Callbacks come from a hidden DontDestroyOnLoad object ("[Facebook]") in the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public class AccessToken
    {
        AccessToken() { }
        /// <summary>The token of the logged-in user: none, as no one logs in here.</summary>
        public static AccessToken CurrentAccessToken => null;
        public string UserId { get; private set; }
        public string TokenString { get; private set; }
        public IEnumerable<string> Permissions { get; private set; } = Enumerable.Empty<string>();
    }

    sealed class CancelledResult : ILoginResult, IShareResult
    {
        public string Error => null;
        public bool Cancelled => true;
        public AccessToken AccessToken => null;
        public string PostId => null;
        public override string ToString() => "{\"cancelled\":true}";
    }

    public static class FB
    {
        sealed class Callbacks : MonoBehaviour
        {
            internal readonly Queue<Action> pending = new Queue<Action>();
            void Update() { while (pending.Count > 0) pending.Dequeue()(); }
        }

        static Callbacks callbacks;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        static void Later(Action action)
        {
            if (callbacks == null)
            {
                var go = new GameObject("[Facebook]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                callbacks = go.AddComponent<Callbacks>();
            }
            callbacks.pending.Enqueue(action);
        }

        static void Log(string call) => Debug.Log("Facebook (stand-in, nothing sent): " + call);

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Log("Init");
            Later(() => { IsInitialized = true; onInitComplete?.Invoke(); });
        }

        public static void ActivateApp() => Log("ActivateApp");

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Log("LogInWithReadPermissions " + string.Join(",", permissions ?? Enumerable.Empty<string>()) + ": not logged in (cancelled)");
            Later(() => callback?.Invoke(new CancelledResult()));
        }

        public static void LogOut() => Log("LogOut");

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            Log("LogAppEvent " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + Describe(parameters));

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) =>
            Log("LogPurchase " + logPurchase + " " + currency + Describe(parameters));

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Log("ShareLink " + contentURL + ": cancelled");
            Later(() => callback?.Invoke(new CancelledResult()));
        }

        static string Describe(Dictionary<string, object> parameters) =>
            parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}
