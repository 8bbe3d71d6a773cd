/*
 * Hero screen views: formation, level up, advance, merge, evolution and skill.
 */
using UnityEngine;

public enum HeroViewType
{
    formation,
    levelUp,
    advance,
    merge,
    evolution,
    skill
}
