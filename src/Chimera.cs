using UnityEngine;

using Spine;
using Spine.Unity;


public class Chimera : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataSource;

    [SpineAttachment(currentSkinOnly: false, returnAttachmentPath: true, dataField: "skeletonDataSource")]
    public string attachmentPath;

    [SpineSlot]
    public string targetSlot;

    /// <summary>
    /// Replaces the target slot's attachment once. The skeleton must already exist, and targetSlot
    /// must name a real slot because FindSlot returns null otherwise.
    /// </summary>
    void Start()
    {
        // Please make sure attachmentPath is correct. You may need to use '/' if your attachment skin is nested. 
        GetComponent<SkeletonRenderer>().skeleton.FindSlot(targetSlot).Attachment = SpineAttachment.GetAttachment(attachmentPath, skeletonDataSource);
    }
}
