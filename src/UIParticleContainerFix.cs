/*
 * On every frame, sets shader parameters on the particle materials under this canvas. It passes a
 * size factor to all of them and passes the position and the canvas camera's view matrices to
 * billboard ones.
 */
using UnityEngine;

public class UIParticleContainerFix : MonoBehaviour {

	private Camera uiCamera;

	public UIParticleContainerFix()
	{
	}

	void Start () {
		uiCamera = gameObject.GetComponent<Canvas>().worldCamera;
	}

	void Update () {
		ParticleSystemRenderer[] renderers = gameObject.GetComponentsInChildren<ParticleSystemRenderer>();

		if (renderers.Length > 0)
		{
			// Capped at 1, so a lossy x scale of 0.0078125 gives 0.5, while 0.03125 gives 2 and is
			// clamped to 1.
			float scale = transform.lossyScale.x / 0.015625f;
			if (scale > 1)
			{
				scale = 1f;
			}

			foreach (ParticleSystemRenderer renderer in renderers)
			{
				renderer.material.SetFloat("_Scaling", scale);

				if (renderer.renderMode == ParticleSystemRenderMode.Billboard)
				{
					renderer.material.SetVector("_Center", renderer.gameObject.transform.position);
					renderer.material.SetMatrix("_Camera", uiCamera.worldToCameraMatrix);
					renderer.material.SetMatrix("_CameraInv", uiCamera.worldToCameraMatrix.inverse);
				}
			}
		}
	}
}
