/*
 * A value type for a grid tile carrying x, y, arms, type, star and a min and max level. The full
 * constructor, Set and the indexer cover all seven fields, in the order x, y, arms, type, star,
 * minlv, maxlv. Equal, the one-argument EqualWith and key look only at x and y. The four-argument
 * EqualWith also checks arms and type, but star and the levels never take part in a comparison.
 */
using UnityEngine;
using System;

[Serializable]
public struct Vector7
{
    public int x;
    public int y;
    public int arms;
    public int type;

    public int star;
    public int minlv;
    public int maxlv;

    /// <summary>
    /// Zeroes every field except x and y.
    /// </summary>
    public Vector7(int x, int y)
    {
        this.x = x;
        this.y = y;
        this.arms = 0;
        this.type = 0;
        this.star = 0;
        this.minlv = 0;
        this.maxlv = 0;
    }

    public Vector7(int x, int y, int arms, int type, int star, int minLevel, int maxLevel)
    {
        this.x = x;
        this.y = y;
        this.arms = arms;
        this.type = type;
        this.star = star;
        this.minlv = minLevel;
        this.maxlv = maxLevel;
    }



    /// <summary>
    /// Set this instance's x,y,arms,type.
    /// </summary>
    /// <param name="new_x">X.</param>
    /// <param name="new_y">Y.</param>
    /// <param name="new_a">New a.</param>
    /// <param name="new_t">New t.</param>
    public void Set(int new_x, int new_y, int new_a, int new_t, int new_star, int new_minLevel, int new_maxLevel)
    {
        x = new_x;
        y = new_y;
        arms = new_a;
        type = new_t;
        star = new_star;
        minlv = new_minLevel;
        maxlv = new_maxLevel;
    }


    /// <summary>
    /// Indices 0 to 6 follow the constructor's field order; for example, index 4 is star. Any other
    /// index throws IndexOutOfRangeException.
    /// </summary>
    public int this[int index]
    {
        get
        {
            switch (index)
            {
                case 0:
                    return x;
                case 1:
                    return y;
                case 2:
                    return arms;
                case 3:
                    return type;
                case 4:
                    return star;
                case 5:
                    return minlv;
                case 6:
                    return maxlv;
                default:
                    throw new System.IndexOutOfRangeException("Invalid Vector7 index!");
            }
        }
        set
        {
            switch (index)
            {
                case 0:
                    x = value;
                    break;
                case 1:
                    y = value;
                    break;
                case 2:
                    arms = value;
                    break;
                case 3:
                    type = value;
                    break;
                case 4:
                    star = value;
                    break;
                case 5:
                    minlv = value;
                    break;
                case 6:
                    maxlv = value;
                    break;
                default:
                    throw new System.IndexOutOfRangeException("Invalid Vector4 index!");
            }
        }
    }

    /// <summary>
    /// Compares only x and y, so tiles that differ in arms or type still match.
    /// </summary>
    public static bool Equal(Vector7 a, Vector7 b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public bool EqualWith(Vector7 vector6)
    {
        return x == vector6.x && y == vector6.y;
    }

    /// <summary>
    /// Checks x, y, arms and type, but ignores star, minlv and maxlv.
    /// </summary>
    public bool EqualWith(int x, int y, int a, int t)
    {
        return this.x == x && this.y == y && arms == a && type == t;
    }

    /// <summary>
    /// Uses the same "x_y" form as Vector5.key, so a Vector7 and its Vector5 conversion share a
    /// key.
    /// </summary>
    public string key
    {
        get
        {
            return string.Concat(x, "_", y);
        }
    }
}
