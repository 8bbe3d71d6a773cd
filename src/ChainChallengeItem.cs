/*
 * Renders one row of the chain challenge list. UpdateItem copies a ChainChallengeVO into the row's
 * name, its type-specific title background, its hero image and its status marker. The row keeps
 * the VO so that a tap can clear all views and open ChainChallengeChapterView with that chain's
 * id, which the chapter view casts back to int.
 */
using DragonU3DSDK.Asset;
using UnityEngine;
using UnityEngine.UI;

public class ChainChallengeItem : TableViewCell
{
    public UIComponents uiComponents;

    public UIText titleText;

    public UIText nameText;

    public UIText endTimeText;

    public Image bg;

    public Image heroImage;

    public Image nameBG;

    public Image tipImage;

    public ChainChallengeVO chainChallengeVO;

    public void InitComponent()
    {
        uiComponents = GetComponent<UIComponents>();
        nameText = uiComponents.texts[0] as UIText;
        bg = uiComponents.images[0];
        heroImage = uiComponents.images[1];
        nameBG = uiComponents.images[2];
        tipImage = uiComponents.images[3];

        // The handler reads chainChallengeVO at click time, so it opens the chain last given to
        // UpdateItem.
        UIEventTriggerInScrollRect.Get(this).onClick = go =>
        {
            Game.ViewManager.RemoveAllView();
            Game.ViewManager.ShowView<ChainChallengeChapterView>(chainChallengeVO.chainChallengeId);
        };
    }

    public void UpdateItem(ChainChallengeVO chainVO)
    {
        chainChallengeVO = chainVO;
        nameText.text = chainVO.name;

        UIUtils.SetSprite(nameBG, "bg_title_" + chainVO.type);
        UIUtils.SetSprite(heroImage, chainVO.heroImageName);

        SetStatus(chainVO.status);
    }

    public void SetStatus(int status)
    {
        // UNLOCK and COMPLETE each get their own marker sprite; any other status hides the marker.
        tipImage.gameObject.SetActive(true);
        if (status == (int)ChainState.UNLOCK)
        {
            UIUtils.SetSprite(tipImage, "fb_24");
        }
        else if (status == (int)ChainState.COMPLETE)
        {
            UIUtils.SetSprite(tipImage, "fb_25");
        }
        else
        {
            tipImage.gameObject.SetActive(false);
        }
    }

    public void Clean()
    {
        
    }
}
