/*
 * Asset holding a battle background's layer sprites, its animator and its animation name.
 */
using UnityEngine;

/// <summary>
/// 战场背景：各层的图片，和场景的动画
/// </summary>
public class CombatSceneConfig : ScriptableObject
{
    public Sprite[] layers;
    public RuntimeAnimatorController animatorController;
    public string animationName;
}
