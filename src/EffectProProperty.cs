/*
 * Mutable wrapper holding a single integer in a public field.
 */
using UnityEngine;

public class EffectProProperty
{
    public int data;

}
