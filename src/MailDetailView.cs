/*
 * Dialog that shows one mail, passed in as view data: its subject, its content and its
 * attachments. The view model splits the attachments into an article list and a hero list. Each
 * list is drawn in its own layout from a template cell, cloned when needed and reused on later
 * refreshes. Attachment status 1 shows the claim button, status 2 shows claimed attachments with
 * the confirm button, and any other status hides the attachments and shows confirm. Claiming goes
 * through the view model, and its callback hands back the updated mail, which is then redrawn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MailDetailView : Dialog {
	public const string UI_RES_NAME = "MailDetailPanel";

	private UIButton _confirmButton;
	private UIButton _claimButton;
	private UIText _titleText;
	private UIText _contentText;
	private UIText _attachmentText;

	private GameObject _attachmentArticleLayout;
	private GameObject _attachmentHeroLayout;
	private GameObject _attachmentObj;

	/// <summary>
	/// A pool of cells. Index 0 is the template from objs[0]. Clones are added when a mail has more
	/// awards than cells and are never removed, only hidden.
	/// </summary>
	private List<MailAttachmenItem> _mailAttachmentItemList = new List<MailAttachmenItem>();
	private MailAttachmenItem _attachmentItem;

	private List<HeroHeadItem> _mailHeroList = new List<HeroHeadItem>();
	private HeroHeadItem _mailHeroHead;

	private ActorMail _actorMail;

	private List<List<MailAwardVO>> _allAwards;
	private List<MailAwardVO> _mailArticleVOS;
	private List<MailAwardVO> _mailHeroVOS;

	private MainMailViewModel _viewModel;

	public override void Init(){
		base.Init();
		InitComponent();
		_viewModel = Game.ViewModelManager.mainMailViewModel;
	}

	private void InitComponent(){
		_confirmButton = uiComponents.buttons[0] as UIButton;
		_claimButton = uiComponents.buttons[1] as UIButton;
		_titleText = uiComponents.texts[0] as UIText;
		_contentText = uiComponents.texts[1] as UIText;
		_attachmentText = uiComponents.texts[2] as UIText;
		// The template itself stays in the pool, so it serves as the first visible cell and also
		// as the source for clones.
		_attachmentItem = uiComponents.objs[0].AddComponent<MailAttachmenItem>();
		_attachmentItem.Initialize();
		_mailAttachmentItemList.Add(_attachmentItem);
		_mailHeroHead = uiComponents.objs[1].AddComponent<HeroHeadItem>();
		_mailHeroHead.Initialize();
		_mailHeroList.Add(_mailHeroHead);
		_attachmentArticleLayout = uiComponents.objs[2];
		_attachmentHeroLayout = uiComponents.objs[3];
		_attachmentObj = uiComponents.objs[4];
		_confirmButton.buttonText.text = Game.LOC_TEXT("BTN_01");
		_claimButton.buttonText.text = Game.LOC_TEXT("BTN_45");
	}

	public override void OnEnter(){
		base.OnEnter();
		// Without data, the dialog keeps whatever it showed last.
		if(data != null){
			_actorMail = data as ActorMail;
			RefreshDetailView();	
		}
	}

	private void RefreshDetailView(){
		_titleText.text = _actorMail.mail.subject;
		_contentText.text = _actorMail.mail.content;

		// Both buttons are hidden first, so only the one chosen by the status checks below ends up
		// visible.
		_claimButton.gameObject.SetActive(false);
		_confirmButton.gameObject.SetActive(false);

		_attachmentObj.SetActive(true);
		_allAwards = _viewModel.GetMailAttachmentMailAwardVOS(_actorMail);
		// Index 0 holds the article awards and index 1 the hero awards. If the result is null or
		// empty, both lists keep the values from an earlier refresh.
		if(_allAwards != null && _allAwards.Count > 0){
			_mailArticleVOS = _allAwards[0];
			_mailHeroVOS = _allAwards[1];
		}
		if(_actorMail.attachmentStatus == 1 || _actorMail.attachmentStatus == 2){
			RefreshAttachment();
			_attachmentObj.gameObject.SetActive(true);
		}else{
			_confirmButton.gameObject.SetActive(true);
			_attachmentObj.SetActive(false);
		}
	}

	private void RefreshAttachment(){
		if(_mailArticleVOS != null && _mailArticleVOS.Count != 0){
			_attachmentArticleLayout.gameObject.SetActive(true);
			CreateArticleAttachment(_actorMail.attachmentStatus);
		}else{
			_attachmentArticleLayout.gameObject.SetActive(false);
		}
		if(_mailHeroVOS != null && _mailHeroVOS.Count != 0){
			_attachmentHeroLayout.gameObject.SetActive(true);
			CreateHeroAttachment(_actorMail.attachmentStatus);
		}else{
			_attachmentHeroLayout.gameObject.SetActive(false);
		}

		if(_actorMail.attachmentStatus == 1){
			_attachmentText.text = Game.LOC_TEXT("MAIL_VIEW_04");
			_claimButton.gameObject.SetActive(true);
		} else if(_actorMail.attachmentStatus == 2){
			_attachmentText.text = Game.LOC_TEXT("MAIL_VIEW_05");
			_confirmButton.gameObject.SetActive(true);
		}
	}

	private void CreateHeroAttachment(int status){
		// All pooled cells are hidden first, so cells beyond the current count stay hidden. With 5
		// pooled cells and 3 heroes, cells 3 and 4 stay off.
		for(int i = 0; i < _mailHeroList.Count; i++){
			_mailHeroList[i].gameObject.SetActive(false);
		}

		for(int i = 0; i < _mailHeroVOS.Count; i++){
			if(i >= _mailHeroList.Count){
				// Clones are parented to the hero layout with worldPositionStays false, so the
				// layout places them.
				HeroHeadItem heroHeadItem = Instantiate(_mailHeroHead,_attachmentHeroLayout.transform, false);
				heroHeadItem.Initialize();
				_mailHeroList.Add(heroHeadItem);
			}
			_mailHeroList[i].UpdateHeroHeadInMail(_mailHeroVOS[i],status);
			_mailHeroList[i].gameObject.SetActive(true);
		}
	}

	private void CreateArticleAttachment(int status){
		for(int i = 0; i < _mailAttachmentItemList.Count; i++){
			_mailAttachmentItemList[i].gameObject.SetActive(false);
		}
		for(int i = 0; i < _mailArticleVOS.Count; i++){
			if(i >= _mailAttachmentItemList.Count){
				MailAttachmenItem mailAttachmentItem = Instantiate(_attachmentItem,_attachmentArticleLayout.transform, false);
				mailAttachmentItem.Initialize();
				_mailAttachmentItemList.Add(mailAttachmentItem);
			}
			_mailAttachmentItemList[i].UpdateItem(_mailArticleVOS[i],status);
			_mailAttachmentItemList[i].gameObject.SetActive(true);
		}
	}

	public override void OnExit(){
		base.OnExit();
		// Hero head weapon sprites under this dialog are cleaned up each time it exits.
		GameUtil.CleanHeroHeadWeaponSprites(gameObject);
	}

	public override void AddListener(){
		base.AddListener();
		UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirm;
		UIEventTrigger.Get(_claimButton).onClick = OnClickClaimButton;
	}

	public override void RemoveListener(){
		base.RemoveListener();
	}

	private void OnClickConfirm(GameObject go){
		Close();
	}

	private void OnClickClaimButton(GameObject go){
		// The callback replaces the held mail with the one returned and redraws everything, so the
		// tick, text and buttons follow the new status.
		_viewModel.PickAttachment(_actorMail.mail.id, (actorMail) => {
			_actorMail = actorMail;
			RefreshDetailView();
		});
	}
}
