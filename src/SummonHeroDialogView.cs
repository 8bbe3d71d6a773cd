/*
 * A full-screen modal that presents a summoned hero: a star reveal, name, title, portrait,
 * move-type icon and a summon line typed out letter by letter. OnEnter takes an actor hero id,
 * finds the ActorHero and its Hero, and ShowDialogue starts each of those parts. _isPlaying stays
 * true while the line types out, and it blocks closing by tap or back key. The star coroutine runs
 * on Game.Mono and is stopped in Stop. StarAnimation sets the sprites of one star image and its
 * two light children by star level.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class SummonHeroDialogView : BaseView
{
    public const string UI_RES_NAME = "SummonHeroDialogPanel";

    private UIText _dialogText;
    private UIText _heroNameText;
    private UIText _titleText;
    private Image _roleImage;
    private Image _moveTypeImage;
    private Image _clickImage;

    private long _actorHeroId;
    private ActorHero _actorHero;
    private Hero _hero;
    private string _dialogString;
    private bool _isPlaying = false;

    private StarAnimation _starAnimation_1;
    private StarAnimation _starAnimation_2;
    private StarAnimation _starAnimation_3;
    private StarAnimation _starAnimation_4;
    private StarAnimation _starAnimation_5;

    /// <summary>
    /// The star level the five StarAnimation sprites were last set to; it starts at 0.
    /// </summary>
    private int _currentStarLevel;
    private Animator _starAnimatorController;
    private Coroutine _coroutine;

    public override void Init()
    {
        base.Init();
        _roleImage = uiComponents.images[0];
        _moveTypeImage = uiComponents.images[1];
        _clickImage = uiComponents.images[2];
        _dialogText = uiComponents.texts[0] as UIText;
        _heroNameText = uiComponents.texts[1] as UIText;
        _titleText = uiComponents.texts[2] as UIText;

        _starAnimation_1 = uiComponents.images[3].gameObject.AddComponent<StarAnimation>();
        _starAnimation_1.Initialize();

        _starAnimation_2 = uiComponents.images[4].gameObject.AddComponent<StarAnimation>();
        _starAnimation_2.Initialize();

        _starAnimation_3 = uiComponents.images[5].gameObject.AddComponent<StarAnimation>();
        _starAnimation_3.Initialize();

        _starAnimation_4 = uiComponents.images[6].gameObject.AddComponent<StarAnimation>();
        _starAnimation_4.Initialize();

        _starAnimation_5 = uiComponents.images[7].gameObject.AddComponent<StarAnimation>();
        _starAnimation_5.Initialize();


        // The Animator's "star" integer parameter selects the reveal played in PlayStarAnimation.
        _starAnimatorController = uiComponents.objs[0].GetComponent<Animator>();

        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // data must be a boxed long actor hero id; GetActorHero's result is used without a null
        // check.
        _actorHeroId = (long)data;
        _actorHero = GameData.actor.GetActorHero(_actorHeroId);
        _hero = _actorHero.GetHero();
        ShowDialogue();
    }

    private void ShowDialogue()
    {
        UpdateStarAnimation(_actorHero.star);
        UpdateRoleNameText(_hero.name, _hero.title);
        UpdateRoleImage(_hero.resource.image);
        _dialogString = _hero.summonDialogue;
        UpdateDialogueText(_dialogString);
    }

    private void UpdateRoleNameText(string roleName, string titleName)
    {
        _heroNameText.text = roleName;
        _titleText.text = titleName;
    }

    private void UpdateStarAnimation(int starLevel)
    {
        // When the level matches the last one, the sprites are already right, so only the reveal
        // is replayed.
        if (_currentStarLevel == starLevel)
        {
            _coroutine = Game.Mono.StartCoroutine(PlayStarAnimation(starLevel));
            return;
        }

        _currentStarLevel = starLevel;
        _starAnimation_1.SetStarImage(starLevel);
        _starAnimation_2.SetStarImage(starLevel);
        _starAnimation_3.SetStarImage(starLevel);
        _starAnimation_4.SetStarImage(starLevel);
        _starAnimation_5.SetStarImage(starLevel);
        _coroutine = Game.Mono.StartCoroutine(PlayStarAnimation(starLevel));
    }

    private void UpdateRoleImage(string portrait)
    {
        _roleImage.gameObject.SetActive(false);
        // The portrait stays hidden while SetTSSprite loads it, and the callback shows it only
        // after SetNativeSize has resized it.
        UIUtils.SetTSSprite(_roleImage, portrait, () =>
        {
            _roleImage.SetNativeSize();
            _roleImage.gameObject.SetActive(true);
        });
        // The icon sprite name is "move_type_" followed by the hero's arm value.
        UIUtils.SetSprite(_moveTypeImage, "move_type_" + _hero.arm);
    }

    private void UpdateDialogueText(string dialogue)
    {
        // The text is cleared and _isPlaying set, and the sequence waits 1.5 seconds before DOText
        // types the full line over 1 second. _isPlaying clears only when typing completes, so
        // closing stays blocked for about 2.5 seconds.
        _isPlaying = true;
        _dialogText.text = string.Empty;
        var sequence = DOTween.Sequence();
        sequence.InsertCallback(1.5f, () =>
        {
            _dialogText.DOText(dialogue, 1).OnComplete(() =>
            {
                _isPlaying = false;
            });
        });
    }

    private IEnumerator PlayStarAnimation(int starLevel)
    {
        // Turning the object off and on resets the Animator, so the reveal restarts each time.
        _starAnimatorController.gameObject.SetActive(false);
        _starAnimatorController.gameObject.SetActive(true);
        // The star parameter is set 0.1 seconds after the restart. Levels 3, 4 and 5 each play
        // their own end sound, and any other level plays none.
        yield return new WaitForSeconds(0.1f);
        _starAnimatorController.SetInteger("star", starLevel);
        if (starLevel == 3)
        {
            Game.SoundManager.PlaySound("audio_summon_three_star_end");
        }
        else if (starLevel == 4)
        {
            Game.SoundManager.PlaySound("audio_summon_four_star_end");
        }
        else if (starLevel == 5)
        {
            Game.SoundManager.PlaySound("audio_summon_five_star_end");
        }
    }

    private void OnClickTopImage(GameObject go)
    {
        // Taps and the back key are ignored while the dialogue is still typing.
        if (!_isPlaying)
        {
            Game.ViewManager.CloseView<SummonHeroDialogView>();
        }
    }

    public override void OnBackKeyHandler()
    {
        OnClickTopImage(null);
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_clickImage).onClick = OnClickTopImage;
    }

    public override void Stop()
    {
        base.Stop();
        // Stops the star coroutine if one was started, so it does not touch the Animator after the
        // view stops.
        if (_coroutine != null)
        {
            Game.Mono.StopCoroutine(_coroutine);
        }
    }
}

public class StarAnimation : CustomComponent
{
    public Image starImage;
    public Image starLight_1;
    public Image starLight_2;

    /// <summary>
    /// Expects Image components on child 0 and child 1. Child 0 becomes starLight_2 and child 1
    /// becomes starLight_1.
    /// </summary>
    protected override void InitComponent()
    {
        base.InitComponent();
        starImage = GetComponent<Image>();
        starLight_2 = transform.GetChild(0).GetComponent<Image>();
        starLight_1 = transform.GetChild(1).GetComponent<Image>();
    }

    public void SetStarImage(int starLevel)
    {
        // Level 0 leaves the current sprites as they are.
        if (starLevel == 0)
        {
            return;
        }
        // For example, level 4 gives star_level_3_4 for the star, star_level_3_4f for light 1 and
        // star_level_3_4light for light 2.
        UIUtils.SetSprite(starImage, "star_level_3_" + starLevel);
        UIUtils.SetSprite(starLight_1, "star_level_3_" + starLevel + "f");
        UIUtils.SetSprite(starLight_2, "star_level_3_" + starLevel + "light");
    }
}
