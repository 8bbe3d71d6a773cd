/*
 * One button in the language list: it shows a language's name, passes that language to a
 * caller-supplied callback when clicked, and switches its background sprite between two states.
 * Both sprite setters act only when the cell's language is the one currently active, and the list
 * relies on this when switching languages.
 */
using System;
using UnityEngine.UI;

public class LanguageCell : CustomComponent
{
    private UIButton _button;
    private Language _language;

    public LanguageCell()
    {

    }

    protected override void InitComponent()
    {
        base.InitComponent();
        _button = uiComponents.buttons[0] as UIButton;
    }

    public void SetLanguage(Language language)
    {
        _language = language;
        _button.buttonText.text = language.name;
        SetSelectedImage();
    }

    public void ClickCallback(Action<Language> callback)
    {
        UIEventTriggerInScrollRect.Get(_button).onClick = go =>
        {
            callback(_language);
        };
    }

    public void SetSelectedImage()
    {
        if (_language.language != Game.LanguageManager.language) return;
        var image = _button.GetComponent<Image>();
        UIUtils.SetSprite(image, "button_07");
    }

    public void SetUnSelectedImage()
    {
        if (_language.language != Game.LanguageManager.language) return;
        var image = _button.GetComponent<Image>();
        UIUtils.SetSprite(image, "button_06");
    }
}
