using UnityEngine;

/// <summary>
/// Values follow declaration order from 0, so inserting an entry shifts the later ones.
/// </summary>
public enum EffectOffset
{
    Center, //地图格子正中心
    Attacker, //我方
	Defender, //敌方
}
