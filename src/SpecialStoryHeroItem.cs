/*
 * Shows one special chapter as a list cell. InitComponent binds the widgets from UIComponents by
 * index and sets a click that clears every open view and opens SpecialStoryHeroView for the cell's
 * chapter. UpdateItem fills the texts, hero image and tip image from a SpecialChapterVO. The click
 * reads specialChapterVO when it fires, so UpdateItem must run before the cell is tapped.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialStoryHeroItem : TableViewCell
{
    public UIComponents uiComponents;
    public UIText titleText;
    public UIText nameText;
    public UIText endTimeText;
    public Image bg;
    public Image heroImage;
    private Image _tipImage;
    public SpecialChapterVO specialChapterVO;

    public SpecialStoryHeroItem()
    {
    }

    public void InitComponent()
    {
        uiComponents = GetComponent<UIComponents>();
        titleText = uiComponents.texts[0] as UIText;
        nameText = uiComponents.texts[1] as UIText;
        bg = uiComponents.images[0];
        heroImage = uiComponents.images[1];
        _tipImage = uiComponents.images[2];
        UIUtils.SetSprite(bg,"special_item_bg_1");
        UIEventTriggerInScrollRect.Get(this).onClick = go =>
        {
            Game.ViewManager.RemoveAllView();
            Game.ViewManager.ShowView<SpecialStoryHeroView>(StoryVO.Initialize(specialChapterVO.chapterId));
        };
    }

    public void UpdateItem(SpecialChapterVO specialChapterVO)
    {
        this.specialChapterVO = specialChapterVO;
        titleText.text = specialChapterVO.title;
        nameText.text = specialChapterVO.chapterName;
        UIUtils.SetOnceSprite(heroImage, specialChapterVO.imageName);
        // The tip image is hidden only when status is exactly 1; any other status, such as 0 or
        // -1, shows it.
        if (specialChapterVO.status == 1)
        {
            _tipImage.gameObject.SetActive(false);
        }
        else
        {
            _tipImage.gameObject.SetActive(true);
        }
    }

    private void RefreshTime()
    {
        RefreshTimeItem();
        TickUtil.TickPerSecond(RefreshTimeItem);
    }

    private void RefreshTimeItem()
    {
        var deltaTimeStamp = 0L;
		
        deltaTimeStamp = specialChapterVO.endTime- TimeUtil.ServerMilliseconds;
        // After the end time has passed, the countdown is clamped to zero, and every later call
        // notifies the actor again.
        if (deltaTimeStamp <= 0)
        {
            deltaTimeStamp = 0L;
            GameData.actor.Notify("ACTOR_SPECIAL_CHAPTER_CHANGED", null);
        }
        var s = TimeUtil.FormatCountdown(deltaTimeStamp);
        endTimeText.text = Game.LOC_TEXT("SPECIAL_STORY_TEXT_02", s);
    }

    public void Clean()
    {
        UIUtils.SetLucidSprite(heroImage);
    }
}
