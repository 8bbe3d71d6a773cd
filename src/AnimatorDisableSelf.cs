/*
 * Deactivates the GameObject this component is attached to whenever DisableSelf is called.
 */
using UnityEngine;

public class AnimatorDisableSelf : MonoBehaviour {
	public void DisableSelf()
	{
		this.gameObject.SetActive(false);
	}
}
