/*
 * Shows one chapter entry on a map and opens its story when clicked. InitComponent must run first,
 * because it fetches the texts, background image and UIButton that Initialize writes to.
 * Initialize stores the chapter's world, type and sequence number, and the click handler builds a
 * story record from them. PlayOpenedAnimation reveals the button and plays its animator once
 * before switching it off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChapterButton : CustomComponent
{

    protected override void InitComponent()
    {
        base.InitComponent();
        _title = uiComponents.texts[0] as UIText;
        _snText = uiComponents.texts[1] as UIText;
        _button = GetComponent<UIButton>();
        _bgImage = uiComponents.images[0];
    }

    public void Initialize(ChapterVO vo)
    {
        _id = vo.chapterId;
        _sn = vo.sn;
        _type = vo.chapterType;
        _worldId = vo.worldId;
        this._title.text = vo.chapterName;
        this._snText.text = vo.snStr;
        // Only status 0 shows the red point. Status 1 gets the completed background and its number
        // style, and every other status gets the default pair.
        _button.redPoint = vo.status == 0;
        var bg = "fb_29";
        if (vo.status == 1)
        {
            bg = "fb_complete"; _snText.StyleName = "1_60_C001_4_C024"; }
            else
        {
            bg = "fb_29";
             _snText.StyleName = "1_60_C001_4_C019";
        }
        // The last sprite name is cached, so a repeat Initialize with an unchanged background
        // skips reloading the sprite.
        if (_bgImageName != bg)
        {
            
            UIUtils.SetSprite(this._bgImage, bg);
            this._bgImageName = bg;
        }
        // Assigning onClick replaces any earlier handler, so calling Initialize again does not
        // stack clicks.
        UIEventTrigger.Get(this).onClick = OnChapterBtnClicked;
    }

    void OnChapterBtnClicked(GameObject go = null)
    {
        var vo = StoryVO.Initialize(_worldId, _type, _sn);
        Game.ViewManager.OpenStoryView(vo);
    }

    UIText _title;
    UIText _snText;
    UIButton _button;
    UnityEngine.UI.Image _bgImage;
    int _sn;
    int _id;
    int _worldId;
    int _type;

    string _bgImageName;

    /// <summary>
    /// The object is activated first, so its animator is found (a hidden object's is not); the
    /// animator is enabled right after the coroutine starts, which only waits at first, so it sees it.
    /// </summary>
    public void PlayOpenedAnimation()
    {
        gameObject.SetActive(true);
        var animator = GetComponentInChildren<Animator>();
        Game.Mono.StartCoroutine(Wait(animator));
        animator.enabled = true;
    }

    static IEnumerator Wait(Animator animator)
    {
        // Waits for the animator to be ready and to enter the "Button" state on layer 0. It then
        // waits that state's length, so the animator is disabled after one pass of the clip.
        yield return new WaitUntil(() => animator.isInitialized);
        yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsName("Button"));
        var duration = animator.GetCurrentAnimatorStateInfo(0).length;
        yield return new WaitForSeconds(duration);
        animator.enabled = false;
    }
}
