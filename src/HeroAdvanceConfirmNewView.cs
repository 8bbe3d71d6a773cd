/*
 * A confirmation dialog for advancing a hero. OnEnter takes the hero id from data, reads that
 * hero's advance cost, and shows the two consumed articles with their current and remaining
 * amounts. Confirm asks the main hero view model to advance the hero and closes only when its
 * callback fires, while return closes at once.
 */
using UnityEngine.UI;
using UnityEngine;

public class HeroAdvanceConfirmNewView : Dialog
{
	public const string UI_RES_NAME = "HeroLevelUpConfirmPanel";

	private UIText _titleText;
	private UIText _article_1_amount;
	private UIText _article_2_amount;
	private UIButton _returnButton;
	private UIButton _confirmButton;
	private Image _article_1_icon;
	private Image _article_2_icon;

	private MainHeroViewModel _viewModel;

	private long _actorHeroId;
	private int _targetLevel;

	public HeroAdvanceConfirmNewView() : base()
	{

	}

	public override void Init()
	{
		base.Init();
		dispose = true;
		_viewModel = Game.ViewModelManager.mainHeroViewModel;
		InitComponent();
	}

	private void InitComponent()
	{
		_titleText = uiComponents.texts[0] as UIText;
		_article_1_amount = uiComponents.texts[1] as UIText;
		_article_2_amount = uiComponents.texts[2] as UIText;

		_confirmButton = uiComponents.buttons[0] as UIButton;
		_confirmButton.buttonText.text = Game.LOC_TEXT("BTN_35");

		_returnButton = uiComponents.buttons[1] as UIButton;
		_returnButton.buttonText.text = Game.LOC_TEXT("BTN_04");

		_article_1_icon = uiComponents.images[0];
		_article_2_icon = uiComponents.images[1];

		_titleText.text = Game.LOC_TEXT("MAIN_HERO_VIEW_45");
	}

	public override void OnEnter()
	{
		base.OnEnter();

		// Data must be a boxed long; any other type throws at this unboxing cast.
		_actorHeroId = (long)data;
		ActorHero actorHero = GameData.actor.GetActorHero(_actorHeroId);

		HeroAdvance heroAdvance = actorHero.GetHeroAdvance();

		RefreshArticle(heroAdvance);
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirm;
		UIEventTrigger.Get(_returnButton).onClick = (go) => Close();
		// Binds the cancel sound to clicks on the return button.
		Game.SoundManager.Binder
			.BindGameObjectClickSound(_returnButton.gameObject, "audio_button_cancel");
	}

	private void OnClickConfirm(GameObject go)
	{
		_viewModel.AdvanceHero(_actorHeroId, () => {
			Close();
		});
	}

	private void RefreshArticle(HeroAdvance currentHeroAdvance)
	{
		// Needs at least two consume articles. Element 1 is shown in the first slot and element 0
		// in the second.
		int consumeId1 = currentHeroAdvance.consumeArticles[1].obj;
		int consumeNum1 = currentHeroAdvance.consumeArticles[1].value;
		int consumeId = currentHeroAdvance.consumeArticles[0].obj;
		int consumeNum = currentHeroAdvance.consumeArticles[0].value;

		ActorArticle actorItem1 = GameData.actor.GetActorArticle(consumeId1);
		ActorArticle actorItem2 = GameData.actor.GetActorArticle(consumeId);

		UIUtils.SetSprite(_article_1_icon, actorItem1.article.resource.icon1);
		// Shows the held amount and the amount left after paying. Example: 10 held and a cost of 3
		// gives "10 → 7"; nothing here stops the second number from going below zero.
		_article_1_amount.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFC51DFF> → {1}</color>", actorItem1.amount, actorItem1.amount - consumeNum1);
		UIUtils.SetSprite(_article_2_icon, actorItem2.article.resource.icon1);
		_article_2_amount.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFC51DFF> → {1}</color>", actorItem2.amount, actorItem2.amount - consumeNum);

	}

	public override void Stop()
	{
		base.Stop();
	}
}
