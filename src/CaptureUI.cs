/*
 * Renders a one-off snapshot of what the parent Canvas's world camera sees into a RenderTexture
 * shown by this RawImage. Awake builds the texture and material, adds a disabled Blur to that
 * camera when useBlur is set, and starts hidden. Capture renders a single frame on demand. Show
 * and Hide only change alpha, and OnDestroy frees what Awake created.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (RawImage))]
[RequireComponent (typeof (CanvasGroup))]
public class CaptureUI : MonoBehaviour {

	public LayerMask renderMasks;
	public bool useBlur = true;

	private Camera renderCamera;
	private RawImage img;
	private RenderTexture rt;
	private CanvasGroup canvasGroup;
	private Blur blur;

	public int renderTextureWidth = 256;



	public void Show ()
	{
		canvasGroup.alpha = 1;
	}

	public void Hide ()
	{
		canvasGroup.alpha = 0;
	}

	void Awake () {
		img = GetComponent<RawImage> ();
		img.material = new Material (Shader.Find ("NorroRix/Rtt"));
		canvasGroup = GetComponent<CanvasGroup> ();
		canvasGroup.blocksRaycasts = false;
		renderCamera = GetComponentInParent <Canvas>().worldCamera;

		// useBlur is read here and in Capture; turning it on after Awake leaves blur unset when
		// Capture needs it.
		if (useBlur) {
			blur = renderCamera.gameObject.AddComponent<Blur>();
			blur.enabled = false;
		}

		// The height keeps the screen's aspect: a width of 256 on a 1920x1080 screen gives
		// 256*1080/1920 = 144.
		rt = new RenderTexture (renderTextureWidth, renderTextureWidth * Screen.height / Screen.width, 24);
		rt.autoGenerateMips = false;
		img.texture = rt;

		Hide ();
	}

	void OnDestroy () {
		if (rt != null) {
			rt.Release ();
			Destroy (rt);
		}
		if (img != null && img.material != null) {
			Destroy (img.material);
		}
		if (blur != null) {
			Destroy (blur);
		}
	}

	public void Capture () {
		// Pointing the camera at rt only for this Render, then back to null, lets it draw to the
		// screen again afterwards.
		renderCamera.targetTexture = rt;
		if (useBlur) {
			blur.enabled = true;
		}
		int cullingMask = renderCamera.cullingMask;
		// A zero mask means the camera's own culling mask is used; otherwise it is swapped in and
		// restored after rendering.
		if (renderMasks.value != 0) {

			renderCamera.cullingMask = renderMasks.value;
		}
		renderCamera.Render ();
		if (useBlur) {

			blur.enabled = false;
		}
		renderCamera.cullingMask = cullingMask;
		renderCamera.targetTexture = null;
	}

}
