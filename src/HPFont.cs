using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 伤害和治疗的数字：跳起后消失。Prefab "HPFont": texts[0] the number.
/// </summary>
public class HPFont : CustomComponent
{
    private const float JUMP_HEIGHT = 60f;
    private const float DURATION = 1f;
    private Text _valueText;

    protected override void InitComponent()
    {
        _valueText = uiComponents.texts[0];
    }

    /// <summary>
    /// Damage shows as a negative number, healing with a plus; a boosted attack or an ultimate
    /// shows larger.
    /// </summary>
    public void UpdateValue(int value, int attackUp, bool isUlt = false)
    {
        _valueText.text = value > 0 ? "+" + value : value.ToString();
        _valueText.color = value > 0 ? Color.green : Color.white;
        transform.localScale = Vector3.one * (isUlt || attackUp > 0 ? 1.5f : 1f);
        transform.DOLocalMove(new Vector3(0f, JUMP_HEIGHT, 0f), DURATION).SetRelative()
            .OnComplete(() => Destroy(gameObject));
    }

    public void SetPosition(Vector3 position)
    {
        transform.localPosition = position;
    }
}
