/*
 * Contract for battle presentation: playing effects, move effects, HP change text, a close
 * listener, face and skill scene effects, screen shake and ultimate-skill tips.
 */
using UnityEngine;

public interface IBattle
{
	void PlayEffects (EffectUnit[] effectUnits);
	void ShowMoveStartEffect ();
	void ShowMoveLoopEffect ();
    void ShowHPChangedTextAnimation(SpriteComponent role, float width, float height, int hpAmount);
    void AddCloseListener(UIEventTrigger.VoidDelegate callback);
    void RemoveCloseListener();
    void ShowBtlFaceView(string source);
    /// <summary>
    /// 展示技能的scene表现。
    /// </summary>
    void PlaySkillSceneEffects(string[] effectNames);
    void Shake();
    void ShowUltTipBox(string name, string source);
}
