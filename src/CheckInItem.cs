/*
 * Renders one check-in day: either a hero head or an article item for the day's award, plus glow
 * and completed marks taken from the day's status. InitComponent adds and initializes both child
 * components on objs 0 and 1, so Initialize must run before UpdatePrefab.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckInItem : CustormComponent
{
    private Image _glowImage;
    private Image _completeImage;
    

    private HeroHeadItem _heroheadItem;
    private ArticleItem _articleItem;

    private CheckInVO _checkInVO;
    private AwardVO _awardVO;

    public CheckInItem() { }

    protected override void InitComponent()
    {
        base.InitComponent();
        _articleItem = uiComponents.objs[0].AddComponent<ArticleItem>();
        _articleItem.Initialize();
        // The article starts with its highlight off.
        _articleItem.isClick = false;

        _heroheadItem = uiComponents.objs[1].AddComponent<HeroHeadItem>();
        _heroheadItem.Initialize();
        _glowImage = uiComponents.images[0];
        _completeImage = uiComponents.images[1];
    }

    public void UpdatePrefab(CheckInVO vo)
    {
        _checkInVO = vo;
        _awardVO = _checkInVO.award;
        // Both children are hidden first. A HERO award shows the hero head, COST or SOUL shows the
        // article, and any other type leaves both hidden.
        _heroheadItem.gameObject.SetActive(false);
        _articleItem.gameObject.SetActive(false);
        if (_awardVO.awardType == (int)eAwardType.HERO)
        {
            _heroheadItem.UpdateAwardHero(vo.award);
            _heroheadItem.gameObject.SetActive(true);
        }
        else if(_awardVO.awardType == (int)(eAwardType.COST) || vo.award.awardType == (int)eAwardType.SOUL)
        {
            _articleItem.RefreshArticleItem(_awardVO);
            _articleItem.gameObject.SetActive(true);
        }
        SetStatus(_checkInVO.status);
    }

    /// <summary>
    /// A status of -1 hides both marks, 1 shows only the completed mark and 0 shows only the glow.
    /// Any other value leaves the marks as they were.
    /// </summary>
    private void SetStatus(int status)
    {
        if (status == -1)
        {
            _completeImage.gameObject.SetActive(false);
            _glowImage.gameObject.SetActive(false);
        }
        else if (status == 1)
        {
            _completeImage.gameObject.SetActive(true);
            _glowImage.gameObject.SetActive(false);
        }
        else if (status == 0)
        {
            _completeImage.gameObject.SetActive(false);
            _glowImage.gameObject.SetActive(true);
        }
    }

    
}
