using System;
using System.IO;
using UnityEngine;
using superTween;

namespace wwwManager
{
    /// <summary>
    /// Loads addresses with WWW and calls back, on the frame loop, once each is done. Paths of the
    /// game's own files (such as "AssetBundles/base") first go through the URL fix function, which
    /// may point them at a downloaded copy; otherwise they are read from the streaming assets.
    /// </summary>
    public class WWWManager : SingletonBase<WWWManager>
    {
        /// <summary>
        /// Rewrites a path to a full address and returns true, or leaves it and returns false.
        /// </summary>
        public delegate bool UrlFixFun(ref string _path);

        public static WWWManager Instance
        {
            get { return GetInstance(); }
        }

        private UrlFixFun fixFun;

        public void SetUrlFixFun(UrlFixFun _fixFun)
        {
            fixFun = _fixFun;
        }

        /// <summary>
        /// Loads a full address (http(s):// or file://) as it is.
        /// </summary>
        public void LoadRemote(string _url, Action<WWW> _callBack)
        {
            WWW www = new WWW(_url);
            WaitFor(www, _callBack);
        }

        /// <summary>
        /// The address of one of the game's files: the fix function's, or the streaming assets'.
        /// </summary>
        public string GetUrl(string _path)
        {
            string path = _path;
            if (fixFun != null && fixFun(ref path))
            {
                return path;
            }
            return new Uri(Path.Combine(Application.streamingAssetsPath, _path)).AbsoluteUri;
        }

        private static void WaitFor(WWW _www, Action<WWW> _callBack)
        {
            SuperTween.Instance.NextFrameCall(() =>
            {
                if (!_www.isDone)
                {
                    WaitFor(_www, _callBack);
                }
                else if (_callBack != null)
                {
                    _callBack(_www);
                }
            });
        }
    }
}
