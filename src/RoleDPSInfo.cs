using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One side of the battle's damage preview: the role's name, head, HP bar and the damage it deals.
/// UIComponents: texts[0] the name, texts[1] the HP, texts[2] the damage; sliders[0] the HP bar;
/// images[0] the head icon.
/// </summary>
public class RoleDPSInfo : CustomComponent
{
    private Text _nameText;
    private Text _hpText;
    private Text _damageText;
    private Slider _hpBar;
    private Image _headIcon;
    private string _roleId;

    protected override void InitComponent()
    {
        _nameText = uiComponents.texts[0];
        _hpText = uiComponents.texts[1];
        _damageText = uiComponents.texts[2];
        _hpBar = uiComponents.sliders[0];
        _headIcon = uiComponents.images[0];
    }

    private void Show(RoleVO role, int hp, string damage)
    {
        _roleId = role.id;
        _nameText.text = role.name;
        UIUtils.SetSprite(_headIcon, role.headIcon);
        _hpBar.maxValue = role.hp.maxValue;
        SetHp(hp);
        _damageText.text = damage;
    }

    private void SetHp(int hp)
    {
        _hpBar.value = hp;
        _hpText.text = hp + "/" + (int)_hpBar.maxValue;
    }

    /// <summary>
    /// As the exchange begins: the HP the role has now and the damage it will deal.
    /// </summary>
    public void UpdateBattleBeginInfo(RoleVO role, RoleAttackResultVO result)
    {
        Show(role, role.hp.value, result.showDmg);
    }

    /// <summary>
    /// The preview before an attack: the HP the role will have after it.
    /// </summary>
    public void UpdateInfo(RoleVO role, RoleAttackResultVO result)
    {
        Show(role, result.hp, result.showDmg);
    }

    /// <summary>
    /// The preview of an ultimate skill: its damage.
    /// </summary>
    public void UpdateMSInfo(RoleVO role, RoleAttackResultVO result)
    {
        Show(role, result.hp, result.ultDmg.ToString());
    }

    /// <summary>
    /// An HP change of the role shown here (by its id) moves its bar.
    /// </summary>
    public void UpdateHpProgressbar(string id, int value)
    {
        if (id == _roleId)
        {
            SetHp(Mathf.Max(0, (int)_hpBar.value + value));
        }
    }
}
