/*
 * Drives one map page of chapter buttons, with a mask image at the same child index as each
 * button. Refresh hides every button and then runs its callback. RefreshChapters fills the button
 * at child i from chapter number i + 1 when that number is present. The chapter equal to maxSn is
 * revealed after half a second with its opening animation. _maxSn and _isPlayed limit that
 * animation to once per maxSn value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChapterMap : CustomComponent
{
    Image _mapImg;
    public string mapTitleName;

    GameObject _masks;
    GameObject _buttons;

    int _maxSn = -1;
    private bool _isPlayed = false;

    protected override void InitComponent()
    {
        base.InitComponent();
        _mapImg = uiComponents.images[0];
        _masks = uiComponents.objs[0];
        _buttons = uiComponents.objs[1];
    }

    public void Refresh(int worldId, Action callback)
    {
        SetButtons();
        callback();
    }

    void SetButtons()
    {
        var count = _buttons.transform.childCount;
        for (var i = 0; i < count; i++)
        {
            var go = _buttons.transform.GetChild(i).gameObject;
            go.SetActive(false);
        }
    }

    public void RefreshChapters(Dictionary<int, ChapterVO> chapterVos, int maxSn)
    {
        var count = _buttons.transform.childCount;
        // The title comes from chapter 1's series name. Without chapter 1, the previous title
        // stays.
        if (chapterVos.ContainsKey(1)) {
            mapTitleName = chapterVos[1].seriesName;
        }
        else {
            Log.Warn("Chapter is not find which sn is 1");
        }
        // A new maxSn clears the played flag so the newly opened chapter animates. The same maxSn
        // after the timeout has set the flag just shows the button.
        if (_maxSn != maxSn)
        {
            _isPlayed = false;
        }
        for (var i = 0; i < count; i++)
        {
            var sn = i + 1;
            if (!chapterVos.ContainsKey(sn)) continue;

            var vo = chapterVos[sn];

            var chapterButton = getChapterButton(i);
            chapterButton.Initialize(vo);
            var maskImage = GetMaskImage(i);

            if (maxSn == sn && !_isPlayed)
            {
                _maxSn = maxSn;
                Utils.SetTimeout(() =>
                {
                    maskImage.gameObject.SetActive(false);
                    chapterButton.PlayOpenedAnimation();
                    _isPlayed = true;
                },0.5f);
            }
            else
            {
                maskImage.gameObject.SetActive(false);
                chapterButton.gameObject.SetActive(true);
            }
        }
    }

    ChapterButton getChapterButton(int index)
    {
        // Each child must carry a Button. Its ChapterButton is added and initialized on first use,
        // then reused.
        var btn = _buttons.transform.GetChild(index).GetComponent<Button>();
        var chapterButton = btn.gameObject.GetComponent<ChapterButton>();
        if (chapterButton != null) return chapterButton;
        chapterButton = btn.gameObject.AddComponent<ChapterButton>();
        chapterButton.Initialize();
        return chapterButton;
    }

    Image GetMaskImage(int index)
    {
        return _masks.transform.GetChild(index).GetComponent<Image>();
    }

    public override void Clean()
    {
    }
}
