using System;
using UnityEngine;
using UnityEngine.UI;

namespace textureFactory
{
    /// <summary>
    /// Puts sprites, by name, on Images through the TextureFactory. It stays on the image's object
    /// to remember the sprite asked for last: a load that comes back after another name was asked
    /// for is dropped, and with autoReload an image that is enabled again without its sprite loads
    /// it again.
    /// </summary>
    public class SpriteFactory : MonoBehaviour
    {
        private const float ALPHA_IN_TIME = 0.3f;

        private Image image;
        private string spriteName;
        private bool doNotDispose;
        private bool autoReload;
        private int version;

        /// <summary>
        /// doNotDispose keeps the sprite through TextureFactory.Dispose; alphaIn fades the image in
        /// once the sprite is on; loadOverCallBack runs when it is on. True when the sprite was put
        /// on at once.
        /// </summary>
        public static bool SetSprite(Image img, string name, bool doNotDispose = false, bool autoReload = false, bool alphaIn = false, Action loadOverCallBack = null)
        {
            return Set(img, name, doNotDispose, autoReload, alphaIn, false, loadOverCallBack);
        }

        /// <summary>
        /// Loads the sprite for this image only: the factory forgets it once it is on (unless
        /// another caller keeps it).
        /// </summary>
        public static bool SetSprite(Image img, string name, Action loadOverCallBack)
        {
            return Set(img, name, false, false, false, true, loadOverCallBack);
        }

        private static bool Set(Image _img, string _name, bool _doNotDispose, bool _autoReload, bool _alphaIn, bool _once, Action _loadOverCallBack)
        {
            if (_img == null || string.IsNullOrEmpty(_name))
            {
                return false;
            }
            SpriteFactory holder = _img.GetComponent<SpriteFactory>();
            if (holder == null)
            {
                holder = _img.gameObject.AddComponent<SpriteFactory>();
            }
            holder.image = _img;
            holder.spriteName = _name;
            holder.doNotDispose = _doNotDispose;
            holder.autoReload = _autoReload;
            int current = ++holder.version;
            bool setAtOnce = false;
            bool loading = true;

            TextureFactory.Instance.GetTexture<Sprite>(_name, (Sprite sp) =>
            {
                if (_once)
                {
                    TextureFactory.Instance.Release<Sprite>(_name);
                }
                if (_img == null || holder == null || holder.version != current)
                {
                    return;
                }
                _img.sprite = sp;
                setAtOnce = loading && sp != null;
                if (_alphaIn)
                {
                    _img.canvasRenderer.SetAlpha(0f);
                    _img.CrossFadeAlpha(1f, ALPHA_IN_TIME, true);
                }
                if (_loadOverCallBack != null)
                {
                    _loadOverCallBack();
                }
            }, _doNotDispose);
            loading = false;
            return setAtOnce;
        }

        void OnEnable()
        {
            if (autoReload && image != null && image.sprite == null && !string.IsNullOrEmpty(spriteName))
            {
                Set(image, spriteName, doNotDispose, true, false, false, null);
            }
        }
    }
}
