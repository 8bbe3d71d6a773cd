/*
 * Plays a queued list of dialogue lines in a full-screen modal panel, one line per click. OnEnter
 * takes the dialogue set, and optionally a callback, from the view data. It resets the cached
 * portrait and emotion, sets up the background and scene layers, then shows the first line.
 * ShowDialogue removes the head of the list and updates the name, emotion, portrait and text. The
 * text types out through a tween, and the _playing flag blocks clicks until it finishes. When the
 * list is empty the view closes itself and runs the stored callback; Close empties the list to
 * reach that path at once.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

public class DialogueView : BaseView
{
    public const string UI_RES_NAME = "DialoguePanel";

    private UIText _nameText;
    private UIText _dialogueText;
    private UIText _closeBtnText;
    private CircleOutline _outline;

    private Image _roleImage;
    private Image _contentBackground;
    private Image _nameBackground;
    private Image _mask;
    private Image _background;
    private Image _emotionImage;

    /// <summary>
    /// _portrait and _emotion hold the sprite names currently shown, so a line that repeats them
    /// skips reloading; empty means nothing is shown.
    /// </summary>
    private string _portrait;
    private string _emotion;
    /// <summary>
    /// Reset to null in OnExit so the next entry reloads the scene layers.
    /// </summary>
    private string _sceneName;

    /// <summary>
    /// True while a line is typing; it is set in ShowDialogue and cleared by the typing tween's
    /// OnComplete or by Close.
    /// </summary>
    private bool _playing;

    private Button _closeBtn;
    private GameObject _scenes;
    private SiteDialoguesVO _vo;
    private System.Action _closeAction;
    private Tween _tween;

    public override void Init()
    {
        base.Init();

        // Slots are bound by index, so the order of the images, texts, buttons and objects lists
        // in the prefab must match these assignments.
        _roleImage = uiComponents.images[0];
        _contentBackground = uiComponents.images[1];
        _nameBackground = uiComponents.images[2];
        _mask = uiComponents.images[3];
        _background = uiComponents.images[4];
        _emotionImage = uiComponents.images[5];

        _nameText = uiComponents.texts[0] as UIText;
        _dialogueText = uiComponents.texts[1] as UIText;
        _outline = _dialogueText.GetComponent<CircleOutline>();

        _closeBtnText = uiComponents.texts[2] as UIText;
        _closeBtnText.text = Game.LOC_TEXT("BTN_05");

        _closeBtn = uiComponents.buttons[0];
        _scenes = uiComponents.objs[0];
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
    }

    public override void OnBackKeyHandler()
    {
        // The back key skips all remaining lines, which closes the view and runs the close
        // callback.
        Close(null);
    }

    public override void OnEnter()
    {
        base.OnEnter();

        SetBackground();
        Fade(1, 0.5f, () => { });
        // Accepts either a bare dialogue set with no callback, or a Tuple that pairs it with an
        // action to run after the last line; any other data is logged and the panel is left
        // without content.
        if (data is SiteDialoguesVO)
        {
            _vo = data as SiteDialoguesVO;
            _closeAction = null;
        }
        else if (data is Tuple<SiteDialoguesVO, System.Action>)
        {
            var t = data as Tuple<SiteDialoguesVO, System.Action>;
            _vo = t.First;
            _closeAction = t.Second;
        }
        else
        {
            Log.Error("dialogueView data is null");
            return;
        }
        // Clearing the caches makes the first line load its portrait and emotion even if the same
        // names were shown last time.
        _portrait = string.Empty;
        _emotion = string.Empty;
        UpdateBackground();
        UpdateScenes();
        _roleImage.gameObject.SetActive(false);
        _playing = false;

        PlayBGM();

        ShowDialogue();
    }
    private void PlayBGM()
    {
        // Background music changes only when GameData.GuideEnable is set.
        if (GameData.GuideEnable)
        {
            Game.SoundManager.PlayBGM("audio_bgm_player_combat");
        }
    }

    private void SetBackground()
    {
        UIUtils.SetOnceSprite(_background, "world_map_1");
    }

    private void UpdateBackground()
    {
        // Type 1 shows the mask, background and scene layers; type 4 shows only the background;
        // other types show neither.
        _mask.gameObject.SetActive(_vo.type == 1);
        _background.gameObject.SetActive(_vo.type == 1 || _vo.type == 4);
    }

    private void ShowDialogue(GameObject go = null)
    {
        // Clicks while a line is still typing are ignored rather than skipping ahead.
        if (_playing)
        {
            return;
        }
        {
            _playing = true;
            // Once the lines run out, the view closes and the close callback, if any, runs.
            if (_vo.dialogueVos == null || _vo.dialogueVos.Count <= 0)
            {
                Game.ViewManager.CloseView<DialogueView>();
                Utils.SafeInvoke(_closeAction);
                return;
            }
            var vo = _vo.dialogueVos[0];
            _vo.dialogueVos.RemoveAt(0);
            UpdateRoleNameText(vo.name);
            // Emotion is updated before the portrait because the portrait's load callback reads
            // _emotion to decide whether the emotion image is visible.
            UpdateRoleEmotion(vo);
            UpdateRoleImage(vo.portrait);
            UpdateDialogueText(vo.dialogue);
        }
    }

    private void UpdateRoleNameText(string roleName)
    {
        if (string.IsNullOrEmpty(roleName))
        {
            _nameBackground.gameObject.SetActive(false);
            return;
        }
        _nameText.text = roleName;
        _nameBackground.gameObject.SetActive(true);
    }

    private void UpdateRoleImage(string portrait)
    {
        // An empty portrait hides the image and clears the cache, so a later line with any
        // portrait, even the previous one, loads again.
        if (string.IsNullOrEmpty(portrait))
        {
            _roleImage.gameObject.SetActive(false);
            _portrait = string.Empty;
            return;
        }
        if (_portrait == portrait)
        {
            return;
        }
        _portrait = portrait;

        // The image becomes visible only in the load callback, after SetNativeSize has applied the
        // new sprite's size.
        UIUtils.SetOnceSprite(_roleImage, portrait, () =>
        {
            _roleImage.SetNativeSize();
            _roleImage.gameObject.SetActive(true);
            if (!string.IsNullOrEmpty(_emotion))
            {
                _emotionImage.gameObject.SetActive(true);
            }
            else
            {
                _emotionImage.gameObject.SetActive(false);
            }
        });
    }

    private void UpdateRoleEmotion(DialogueVO vo)
    {
        if (string.IsNullOrEmpty(vo.emotionName))
        {
            _emotion = string.Empty;
            _emotionImage.gameObject.SetActive(false);
            return;
        }
        if (_emotion == vo.emotionName)
        {
            return;
        }
        _emotion = vo.emotionName;

        UIUtils.SetOnceSprite(_emotionImage, vo.emotionName, () =>
        {
            _emotionImage.SetNativeSize();
            // The emotion icon is placed at the line's pos in anchored coordinates once its sprite
            // has loaded.
            _emotionImage.GetComponent<RectTransform>().anchoredPosition = vo.pos;
            _emotionImage.gameObject.SetActive(true);
        });
    }

    private void UpdateDialogueText(string dialogue)
    {
        float _dialogueHitTime = 0.01f;
        _dialogueText.text = string.Empty;
        // Literal backslash-n sequences become real line breaks before the length is counted.
        var dialogueStr = dialogue.Replace("\\n", "\n");
        var text = dialogueStr;
        // Typing speed is fixed at 0.01 s per character; for example, a 150-character line types
        // out in 1.5 s.
        float time = dialogueStr.Length * _dialogueHitTime;
        _outline.circleCount = 3;
        _outline.sampleIncrement = 2;
        _outline.firstSample = 2;
        // The tween is kept so Close can kill it, and its completion is what re-enables
        // ShowDialogue.
        _tween = _dialogueText.DOText(text, time).OnComplete(() =>
        {
            _playing = false;
        });
    }

    private void UpdateScenes()
    {
        // Scene layers are used only for type 1 dialogues, and an unchanged scene name is not
        // reloaded.
        if (_vo.type != 1)
        {
            return;
        }
        if (_sceneName == _vo.scene)
        {
            return;
        }
        _sceneName = _vo.scene;
        _scenes.gameObject.SetActive(true);
        // Child images are taken in hierarchy order. Layer 0 of the config goes to image 4 and
        // layer 3 to image 1, so image 0 is left untouched.
        Image[] images = _scenes.GetComponentsInChildren<Image>();
        Game.AssetManager.GetAsset<CombatSceneConfig>(_sceneName, config =>
        {
            var sprites = config.layers;
            UpdateOneScene(images[4], sprites[0]);
            UpdateOneScene(images[3], sprites[1]);
            UpdateOneScene(images[2], sprites[2]);
            UpdateOneScene(images[1], sprites[3]);
        });
    }

    private void UpdateOneScene(Image image, Sprite sprite)
    {
        image.sprite = sprite;
        image.SetNativeSize();
        image.transform.localScale = UnityEngine.Vector3.one;
    }

    private void Close(GameObject go)
    {
        // Emptying the list, clearing _playing and killing the typing tween lets the ShowDialogue
        // call below take the close path, even in the middle of a line.
        _vo.dialogueVos.Clear();
        _playing = false;
        if (_tween != null)
        {
            _tween.Kill();
        }
        ShowDialogue();
    }

    public override void OnExit()
    {
        base.OnExit();
        _mask.gameObject.SetActive(false);
        _nameBackground.gameObject.SetActive(false);
        // Releases the portrait, the background and every scene layer image through
        // SetLucidSprite.
        UIUtils.SetLucidSprite(_roleImage);
        UIUtils.SetLucidSprite(_background);
        var images = _scenes.GetComponentsInChildren<Image>();
        foreach (var image in images)
        {
            UIUtils.SetLucidSprite(image);
        }
        _sceneName = null;
    }

    public override void AddListener()
    {
        base.AddListener();

        // A click anywhere on the panel advances to the next line; the close button skips the
        // rest.
        UIEventTrigger.Get(gameObject).onClick = ShowDialogue;
        UIEventTrigger.Get(gameObject).PlaySound();
        UIEventTrigger.Get(_closeBtn).onClick = Close;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(gameObject).onClick = null;
        UIEventTrigger.Get(_closeBtn).onClick = null;
    }
}
