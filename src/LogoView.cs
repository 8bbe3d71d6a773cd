/*
 * Logo screen that, on entry, looks up its three texts and two logo images and then calls the
 * given callback straight away; on exit it also just calls its callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LogoView : MonoBehaviour {
	private Text _text1;
	private Text _text2;
	private Text _text3;
	private Image _logo_1;
	private Image _logo_2;

	private float _fadeTime = 1.5f;

	public void OnEnter(Action callback) {
		InitComponent();

		Log.Debug("logoView onEnter");
		callback.Invoke();
	}
		
	private void InitComponent() {
		// The lookups depend on child order: texts at children 0 to 2 and logos at children 3 and
		// 4.
		_text1 = transform.GetChild(0).GetComponent<Text>();
		_text2 = transform.GetChild(1).GetComponent<Text>();
		_text3 = transform.GetChild(2).GetComponent<Text>();
		_logo_1 = transform.GetChild(3).GetComponent<Image>();
		_logo_2 = transform.GetChild(4).GetComponent<Image>();
	}

	public void OnExit(Action callback) {
		callback.Invoke();
	}

}
