/*
 * Lazily made singleton dimming layer. The first read of Instance creates a GameObject named
 * Modal, wraps it with InstantiateWithGameObject and runs Init once. Init stretches a half-black
 * Image with a material loaded from Resources over its parent. It also adds a stretched,
 * half-black child BG Image, so the two darken together.
 */
using UnityEngine;
using UnityEngine.UI;


public class ModalLayer : Container {

	protected Image _image;
	protected Image _image2;

	protected static ModalLayer _instance;

	public static ModalLayer Instance{
		get{
			// Unity's overloaded null check also treats a destroyed instance as null, so a new one
			// is built then.
			if (_instance == null) {
				_instance = InstantiateWithGameObject<ModalLayer> (new GameObject ("Modal"));
				_instance.Init ();
			}
			return _instance;
		}
	}

	protected virtual void Init ()
	{
        _image = gameObject.GetComponent<Image>();
        if (_image == null) _image = gameObject.AddComponent<Image>();
        _image.color = new Color(0, 0, 0, 0.5f);
        _image.rectTransform.anchorMin = Vector2.zero;
        _image.rectTransform.anchorMax = Vector2.one;
        _image.rectTransform.sizeDelta = Vector2.zero;
        _image.material = Resources.Load<Material>("Shader/MaskedUIBlur");

        _image2 = new GameObject("BG").AddComponent<Image>();
		// Passing false keeps local values, so the anchors and zero size below stretch BG over
		// this layer.
		_image2.transform.SetParent(transform, false);
		_image2.transform.localPosition = Vector3.zero;
		_image2.GetComponent<RectTransform>().anchorMin = Vector2.zero;
		_image2.GetComponent<RectTransform>().anchorMax = Vector2.one;
		_image2.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		_image2.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
		_image2.color = new Color(0, 0, 0, 0.5f);

	}

}
