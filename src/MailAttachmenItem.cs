/*
 * Attachment cell for the mail detail view that shows an award's icon and amount. With status 2 it
 * shows the tick at half opacity; any other status hides the tick at full opacity.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailAttachmenItem : ArticleItem {
	public Image tickImage;
	public CanvasGroup canvasGroup;
	public bool isHero;

	protected override void InitComponent(){
		base.InitComponent();
		tickImage = uiComponents.images[1];
		canvasGroup = uiComponents.objs[0].GetComponent<CanvasGroup>();
	}

	public void UpdateItem(MailAwardVO mailAwardVO,int status){
		if(status == 2){
			tickImage.gameObject.SetActive(true);
			canvasGroup.alpha = 0.5f;
		}else{
			tickImage.gameObject.SetActive(false);
			canvasGroup.alpha = 1;
		}
		UIUtils.SetSprite(articleImage,mailAwardVO.icon, false);
		// "N0" adds group separators and drops decimals, so 12500 shows as 12,500 under an English
		// culture.
		amountText.text = mailAwardVO.amount.ToString("N0");
	}
}
