/*
 * Transform helpers for depth-first name lookup, setting a layer on an object or its whole
 * hierarchy, and parenting a child with its local position, rotation and scale reset.
 */
using UnityEngine;

public class TransfromUtils
{
    
   /// <summary>
   /// 查找儿子节点
   /// </summary>
   public static Transform FindChild(Transform parent, string childName)
   {
      // The search checks the node itself first, then each child subtree in order, returning the
      // first match or null.
      if (parent.name == childName)
      {
         return parent;
      }

      foreach (Transform child in parent)
      {
         Transform result = FindChild(child, childName);
         if (result != null)
         {
            return result;
         }
      }

      return null;
   }

   public static void SetTransforLayer(GameObject tf, string layerName, bool isApplyForChild = true)
   {
      int layerNameID = LayerMask.NameToLayer(layerName);
      // The true argument includes inactive children; index 0 is the object's own transform.
      Transform[] tfChild = tf.GetComponentsInChildren<Transform>(true);
      for (int i = 0; i < tfChild.Length; i++)
      {
         // With isApplyForChild false, the loop stops after index 0, so only the root gets the
         // layer.
         if (i > 0 && !isApplyForChild)
         {
            break;
         }
         tfChild[i].gameObject.layer = layerNameID;
      }
   }
   
   
   public static void ResetLocalTransform(Transform tf)
   {
      tf.localPosition = Vector3.zero;
      tf.localScale = Vector3.one;
      tf.localRotation = Quaternion.Euler(0, 0, 0f);
   }
   
   public static void SetParentAndReset(Transform parent, Transform child)
   {
      // SetParent keeps the world pose, and the reset that follows then moves the child onto the
      // parent's origin with unit scale and no rotation.
      child.SetParent(parent);
      ResetLocalTransform(child);
   }
   
}
