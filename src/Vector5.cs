/*
 * A value type for a grid coordinate with an extra type field, which the constructor and Set
 * always reset to 0. The indexer, the equality helpers and key use only x and y, so two values
 * that differ only in type compare equal and share a key such as "3_4". The implicit conversions
 * to and from Vector7 keep x and y and zero everything else.
 */
using UnityEngine;
using System;

[Serializable]
public struct Vector5
{
    public int x;
    public int y;
    public int type;

    public Vector5(int x, int y)
    {
        this.x = x;
        this.y = y;
        type = 0;
    }

    /// <summary>
    /// Set this instance's x,y.
    /// </summary>
    /// <param name="new_x">X.</param>
    /// <param name="new_y">Y.</param>
    public void Set(int new_x, int new_y)
    {
        x = new_x;
        y = new_y;
        type = 0;
    }

    /// <summary>
    /// Index 0 is x and index 1 is y. Any other index throws, including 2, even though type is a
    /// field.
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
                default:
                    throw new System.IndexOutOfRangeException("Invalid Vector4 index!");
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
                default:
                    throw new System.IndexOutOfRangeException("Invalid Vector4 index!");
            }
        }
    }

    public static bool Equal(Vector5 a, Vector5 b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public bool EqualWith(Vector5 vector5)
    {
        return x == vector5.x && y == vector5.y;
    }

    public bool EqualWith(int x, int y)
    {
        return this.x == x && this.y == y;
    }

    /// <summary>
    /// Builds "x_y"; for example, x 3 and y -1 give "3_-1".
    /// </summary>
    public string key
    {
        get
        {
            return string.Concat(x, "_", y);
        }
    }

    /// <summary>
    /// Converting from a Vector7 drops arms, type, star, minlv and maxlv.
    /// </summary>
    public static implicit operator Vector5(Vector7 v)
    {
        return new Vector5(v.x, v.y);
    }

    public static implicit operator Vector7(Vector5 v)
    {
        return new Vector7(v.x, v.y, 0, 0, 0, 0, 0);
    }
}
