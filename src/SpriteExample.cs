/*
 * Holds a sprite and Spine slot name; Start fetches the SkeletonRenderer.
 */
using UnityEngine;
using Spine.Unity;

public class SpriteExample : MonoBehaviour
{
    public Sprite sprite;
    [SpineSlot]
    public string slot;

    void Start()
    {
        SkeletonRenderer skeletonRenderer = GetComponent<SkeletonRenderer>();

    }
}
