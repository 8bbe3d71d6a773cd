using UnityEngine;

namespace assetBundleManager
{
    /// <summary>
    /// A loaded asset bundle and the names of the assets in it.
    /// </summary>
    public class AssetBundleManagerUnit
    {
        public string name { get; private set; }

        public AssetBundle assetBundle { get; private set; }

        public string[] AssetNames { get; private set; }

        public AssetBundleManagerUnit(string _name, AssetBundle _assetBundle)
        {
            name = _name;
            assetBundle = _assetBundle;
            AssetNames = _assetBundle.GetAllAssetNames();
        }
    }
}
