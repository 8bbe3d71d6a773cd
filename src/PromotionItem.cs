/*
 * Shows one promotion offer with a background image fetched from a URL, a price label and a live
 * countdown to its end time. UpdateItem stores the product and its end time, then starts a
 * once-per-second tick. The tick rewrites the countdown text, and OnDestroy unregisters it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnicCommon;

public class PromotionItem : CustomComponent
{
    public PromotionProduct promotionProduct;
    private UIButton _uiButton;
    private Image _bgImage;
    private UIText _endTimeText;
    private long _endTime;
    private UIText _priceText;
    /// <summary>
    /// Guards the per-second tick so that repeated UpdateItem calls register it only once for each
    /// component.
    /// </summary>
    private bool _ticking;

    protected override void InitComponent()
    {
        base.InitComponent();

        _bgImage = uiComponents.images[0];
        _endTimeText = uiComponents.texts[0] as UIText;
        _priceText = uiComponents.texts[1] as UIText;
        _uiButton = GetComponent<UIButton>();
        _uiButton.touchedScale = 1.03f;
    }

    public void UpdateItem(PromotionProduct promotion)
    {
        _endTime = promotion.endTime;
        this.promotionProduct = promotion;
        _priceText.text = promotion.displayText;
        RefreshTime();
        RefreshBGImage();
    }

    private void RefreshBGImage()
    {
        var param = new System.Collections.Generic.Dictionary<string, string>();
        param.Add("language", Game.LanguageManager.language);
        string url = promotionProduct.imageUrl;

        // Only a synchronous throw from the URL request is caught here; the sprite itself is set
        // later in the callback.
        try
        {
            UIUtils.GetSpriteByURL(url, (sprite) =>
           {
                _bgImage.sprite = sprite;
           });
        }
        catch (System.Exception e)
        {
            Log.Error(e);
            Log.Debug("image URL is " + url);
        }
    }

    private void RefreshTime()
    {
        RefreshTimeItem();
        if (!_ticking)
        {
            _ticking = true;
            TickUtil.TickPerSecond(RefreshTimeItem);
        }
    }

    private void RefreshTimeItem()
    {
        long leftMilliseconds = 0L;
        // Uses server time, so the local clock has no effect. For example, an end time 90,000 ms
        // ahead formats a 90-second countdown.
        leftMilliseconds = _endTime - TimeUtil.ServerMilliseconds;

        // Once the time has run out, the value is clamped to zero and the shop dashboard change is
        // raised, and this repeats on every tick that follows while the item lives.
        if (leftMilliseconds <= 0)
        {
            leftMilliseconds = 0;
            GameData.actor.Notify("ACTOR_SHOP_DASHBOARD_CHANGED", null);
        }
        string time = TimeUtil.FormatCountdown(leftMilliseconds);
        _endTimeText.text = Game.LOC_TEXT("SPECIAL_STORY_TEXT_02", time);
    }

    private void OnDestroy()
    {
        TickUtil.StopPerSecondTick(RefreshTimeItem);
    }
}
