/*
 * Settings dialog that lists the configured languages and switches to one after confirmation. Init
 * wires the title and back button, then fills the content container with one asynchronously loaded
 * cell per language, each reporting clicks to ChangeLanguage. Confirming in the alert updates the
 * cell highlights, stores the new language and restarts the game shortly after.
 */
using SRF;
using UnityEngine;
using UnityEngine.UI;
public class LanguagesView : Dialog
{
    public const string UI_RES_NAME = "LanguagesPanel";
 
    private UIText _titleLabel;
    private UIButton _backBtn;
    private GameObject _content;

    public LanguagesView()
    {
    }

    public override void Init()
    {
        base.Init();
        InitComponents();
        InitStaticalLabels();
        ShowLanguages();

    }

    private void InitComponents()
    {
        _titleLabel = (UIText) uiComponents.texts[0];
        _backBtn = (UIButton) uiComponents.buttons[0];
        _content = uiComponents.objs[0];
    }

    private void InitStaticalLabels()
    {
        _titleLabel.text = Game.LOC_TEXT("GAME_SET_TEXT_12");
        _backBtn.buttonText.text = Game.LOC_TEXT("BTN_04");
    }

    public override void OnEnter()
    {
        base.OnEnter();
      
    }

    private void ShowLanguages()
    {
        // Clears any cells already in the container so repeated calls do not duplicate entries.
        _content.transform.DestroyChildren();
        var languages = Game.LanguageManager.config.languages;
        languages.ForEach(language =>
        {
            // Cells are attached inside the load callback, so each appears only once its prefab
            // load finishes.
            PrefabUtils.GetGameObjectAsync("ChooseLanguageCell", languageItem =>
            {
                languageItem.transform.SetParent(_content.transform, false);
                var languageCell = languageItem.AddComponent<LanguageCell>();
                languageCell.Initialize();
                languageCell.SetLanguage(language);
                languageCell.ClickCallback(ChangeLanguage);
            });
        });
    }

    public void ChangeLanguage(Language language)
    {
        AlertView alertView = Game.ViewManager.ShowView<AlertView>();
        alertView.SetContent(Game.LOC_TEXT("GAME_SET_TEXT_13"))
            .SetBlueLabel(Game.LOC_TEXT("BTN_01"))
            .SetRedLabel(Game.LOC_TEXT("BTN_02"))
            .SetBlueBtnHandler((() =>
            {
                // Order matters here: unselect runs while the old language is still current, so
                // only the old cell reverts, and after the switch, select highlights only the new
                // cell.
                UnSelectedLanguage();
                Game.LanguageManager.language = language.language;
                SelectedLanguage();
                // The restart runs 0.2 seconds later through a timeout, after the highlight change
                // above.
                Utils.SetTimeout(Game.Restart, 0.2f);
            }));
    }

    private void UnSelectedLanguage()
    {
        var children = _content.transform.GetChildren();
        foreach (var child in children)
        {
            var item = child.gameObject.GetComponent<LanguageCell>();
            item.SetUnSelectedImage();
        }
    }

    private void SelectedLanguage()
    {
        var children = _content.transform.GetChildren();
        foreach (var child in children)
        {
            var item = child.gameObject.GetComponent<LanguageCell>();
            item.SetSelectedImage();
        }
    }

    public override void AddListener()
    {
        base.AddListener();
        // Set here and cleared in RemoveListener, so the back button closes the dialog only while
        // listeners are attached.
        UIEventTrigger.Get(_backBtn).onClick = OnBackBtnClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_backBtn).onClick = null;
    }

    private void OnBackBtnClick(GameObject go)
    {
        Game.ViewManager.CloseView<LanguagesView>();
    }

    public override void OnExit()
    {
        base.OnExit();
    }
}
