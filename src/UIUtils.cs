/*
 * Gathers UI helpers for loading sprites and textures through the project's factories or by URL,
 * swapping graphic materials, setting layers and press sprites, showing the network retry alert
 * and channel help or rating pages, and resizing RectTransforms. Materials and the transparent
 * sprite are loaded from Resources on first use and cached in static fields for later calls. Most
 * loads are asynchronous and report through callbacks rather than return values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using textureFactory;
using wwwManager;


public static class UIUtils {

    private static Material _uiDefaultGreyMaterial;
    private static Material _uiDefaultMaterial;
    private static Material _uiDefaultDarkMaterial;

    private static Sprite _empty;

    /// <summary>
    /// clean is inverted before it reaches SpriteFactory; names containing weapon are also logged.
    /// </summary>
    public static void SetSprite(Image _img, string name, bool clean = false, Action _loadOverCallBack = null) {
        if (name.Contains("weapon")) {
            Log.Debug("SetSprite name === > ", name);
        }
        SpriteFactory.SetSprite(_img, name, !clean, loadOverCallBack: _loadOverCallBack);
    }

    // 只tp模式用（否则会清掉tp里的5000Tex）
    public static void SetTSSprite(Image _img, string name, Action _loadOverCallBack = null) {
        if (name.Contains("weapon")) {
            Log.Debug("SetSprite name === > ", name);
        }
        SpriteFactory.SetSprite(_img, name, false, loadOverCallBack: _loadOverCallBack);
    }

    //一次性加载，加载完立即释放
    public static void SetOnceSprite(Image img,string name,Action loadOverCallBack=null)
    {
        SpriteFactory.SetSprite(img, name, loadOverCallBack);
    }
    
    //设置透明的图片
    public static void SetLucidSprite(this Image _img)
    {
        // Loaded once and cached; if no empty sprite exists in Resources, the cache stays null and
        // the load is retried on each call.
        if (_empty == null)
        {
            _empty = Resources.Load<Sprite>("empty");
        }
        _img.sprite = _empty;
    }

    /// <summary>
    /// A failed load leaves the image's current sprite untouched, but callBack still runs.
    /// </summary>
    public static void SetSpriteByURL(Image _img, string url, Action callBack) {
        OnlineFileUtils.LoadSprite(url, (Sprite sp) => {
            if (sp != null) {
                _img.sprite = sp;
            }
            if (callBack != null) {
                callBack();
            }
        });
    }

    /// <summary>
    /// Unlike SetSpriteByURL, a failed load calls nothing, so the caller never learns of the
    /// failure.
    /// </summary>
    public static void GetSpriteByURL(string url, Action<Sprite> callBack) {
        OnlineFileUtils.LoadSprite(url, (Sprite sp) => {
            if (sp != null && callBack != null) {
                callBack(sp);
            }
        });
    }

    /// <summary>
    /// Includes inactive children; the first Transform returned is the object's own, so with
    /// isApplyForChild false only the root's layer changes.
    /// </summary>
    public static void SetTransforLayer(this GameObject tf, string layerName, bool isApplyForChild = true) {
        int layer = LayerMask.NameToLayer(layerName);
        Transform[] ts = tf.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < ts.Length; i++) {
            if (i > 0 && !isApplyForChild)
                break;
            ts[i].gameObject.layer = layer;
        }
    }

    public static void GetSprite(string sourceName, Action<Sprite> callback) {
        TextureFactory.Instance.GetTexture<Sprite>(sourceName, callback.Invoke);
    }

    /// <summary>
    /// Null or empty input answers null at once; duplicate names are requested once each, e.g. a,
    /// b, a makes two requests.
    /// </summary>
    public static void GetSprites(ICollection<string> sourceNames, Action<Dictionary<string, Sprite>> callback) {
        if (sourceNames == null || sourceNames.Count <= 0) {
            callback(null);
            return;
        }

        Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        HashSet<string> uniqueNames = new HashSet<string>(sourceNames);
        foreach (string sourceName in uniqueNames) {
            GetSprite(sourceName, sprite => {
                sprites[sourceName] = sprite;
                // Counts distinct keys, not replies, so the dictionary is complete exactly when
                // its size reaches the unique-name count; if a load never answers, the callback
                // never fires.
                if (sprites.Count >= uniqueNames.Count) {
                    callback(sprites);
                }
            });
        }
    }

    //灰色material
    public static void GreyImage(MaskableGraphic image) {
        // The grey material is loaded on the first call and shared by every image greyed
        // afterwards.
        if (image != null) {
            if (_uiDefaultGreyMaterial == null) {
                _uiDefaultGreyMaterial = Resources.Load<Material>("material/UIGrey");
            }
            image.material = _uiDefaultGreyMaterial;
        }
    }

    //取消灰色material
    public static void UnGreyImage(this MaskableGraphic image) {
        if (image != null) {
            if (_uiDefaultMaterial == null) {
                _uiDefaultMaterial = Resources.Load<Material>("material/UIDefaultMaterial");
            }
            image.material = _uiDefaultMaterial;
        }
    }

    //加黑materia
    public static void DarkImage(this MaskableGraphic image) {
        if (image != null) {
            if (_uiDefaultDarkMaterial == null) {
                _uiDefaultDarkMaterial = Resources.Load<Material>("material/UIDefaultDark");
            }
            image.material = _uiDefaultDarkMaterial;
        }
    }

    //设置按钮按下贴图
    public static void SetUIButtonTransation(UIButton button, string pressedImageName) {
        // The press sprite is applied only when the asynchronous load answers, and is passed as
        // the second of the three transition sprites.
        GetSprite(pressedImageName, sprite => {
            button.SetSpriteSwapTransition(null, sprite, null);
        });
    }

    //取Texture
    public static void GetTexture(string _url, Action<Texture2D> _callBack) {
        // An 8 by 8 texture counts as a failed load: it is destroyed and the callback gets null,
        // so a real 8 by 8 image is rejected too. The WWW is disposed after the callback in both
        // cases.
        Action<WWW> _loadEventHandler = (WWW _www) => {
            Texture2D tex = _www.texture;
            if (tex.width != 8 || tex.height != 8) {
                _callBack(tex);
            }
            else {
                UnityEngine.Object.Destroy(tex);
                _callBack(null);
            }
            _www.Dispose();
        };
        WWWManager.Instance.LoadRemote(_url, _loadEventHandler);
    }

    //显示请求错误提示
    public static void ShowNetworkRetryAlert(int statusCode, Action<bool> handler, bool displayHelp = true) {
        // Appends the status code in parentheses to the localized message, e.g. code 503 gives
        // message(503).
        string text = string.Format("{0}({1})", Game.LOC_TEXT("RETRY_NETWORK_ERROR"), statusCode);
        var alertView = Game.ViewManager.ShowView<AlertView>();
        // The red button answers true; the blue one, added only when displayHelp is set, answers
        // false.
        alertView.SetContent(text)
            .SetRedLabel(Game.LOC_TEXT("BTN_08"))
            .SetRedBtnHandler(() => handler(true));
        if (displayHelp) {
            alertView.SetBlueLabel(Game.LOC_TEXT("BTN_46"))
                .SetBlueBtnHandler(() => handler(false));
        }
    }

    public static void ShowHelpShift() {
        // The channel flag picks the web help page over the in-app help helper.
        if (GameConfig.Channel.disabledHelpShift) {
            Application.OpenURL(GameConfig.Channel.helpShiftWebUrl);
        }
        else {
            HelpShiftUtil.Click();
        }
    }

    //评价
    public static void ShowGuideScore() {
        if (!string.IsNullOrEmpty(GameConfig.Channel.guideScoreUrl)) {
            Application.OpenURL(GameConfig.Channel.guideScoreUrl);
        }
    }

    public static float GetCanvasScaleForWidth()
    {
        // Looks up the canvas by name on every call; with matchWidthOrHeight 0 (match width) the
        // scale is screen width over 960, e.g. 1920 gives 2, otherwise 1.
        var matchWidthOrHeight = GameObject.Find("FrontUICanvas").GetComponent<CanvasScaler>().matchWidthOrHeight;
        if (matchWidthOrHeight == 0) {
            return Screen.width / 960f;
        }
        return 1;
    }


    // A RectTransform's own width and height: setting one changes its size delta so that the rect
    // gets that size under its anchors.
    public static float GetWidth(this RectTransform rt) {
        return rt.rect.width;
    }

    public static float GetHeight(this RectTransform rt) {
        return rt.rect.height;
    }

    public static void SetWidth(this RectTransform rt, float width) {
        // sizeDelta is the size beyond what the anchors give, so the difference is added:
        // sizeDelta.x 100 with rect width 300 and target 250 gives 100 + 250 - 300 = 50.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x + width - rt.rect.width, rt.sizeDelta.y);
    }

    public static void SetHeight(this RectTransform rt, float height) {
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, rt.sizeDelta.y + height - rt.rect.height);
    }
}
