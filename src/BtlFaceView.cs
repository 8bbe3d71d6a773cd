/*
 * Shows a battle face image that plays an animation and then closes itself. Show loads the sprite,
 * mirrors the panel through its x scale, and starts a coroutine on the shared Game.Mono runner.
 * The coroutine waits for the attack_BtlFace state, waits out its length, and then asks the view
 * manager to close the view. OnExit blanks the image, and Stop halts a pending coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Events;
using DG.Tweening;

public class BtlFaceView : BaseView
{
    public const string UI_RES_NAME = "BtlFacePanel";
    private Image _img;
    private string _imgName;
    private RectTransform _rt;
    private GameObject _effect;
    private Animator _animator;
    private Coroutine _coroutine;

	public BtlFaceView()
	{
	}

    public override void Init()
    {
        base.Init();

        InitComponent();
    }

    void InitComponent()
    {
        // The first child must hold the Animator, and that child's own first child must hold the
        // Image.
        _effect = this.transform.GetChild(0).gameObject;
        _img = _effect.transform.GetChild(0).GetComponent<Image>();
        _animator = _effect.GetComponent<Animator>();
        _rt = gameObject.GetComponent<RectTransform>();
    }

    public void Show(string imgName, float direction)
    {
        // The cached name skips reloading the same face; OnExit clears it, so the next Show after
        // a close always reloads.
        if (imgName != _imgName)
        {
            UIUtils.SetOnceSprite(_img, imgName, () =>
            {
                this._img.SetNativeSize();
            });
            _imgName = imgName;
        }
        try
        {
            // direction becomes the x scale, so -1 mirrors the face and 1 leaves it as authored.
            _rt.localScale = new Vector3(direction, 1, 1);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            throw;
        }
        _coroutine = Game.Mono.StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        yield return new WaitUntil(() => {
            return _animator.isInitialized;
        });

        yield return new WaitUntil(()=> {
            return _animator.GetCurrentAnimatorStateInfo(0).IsName("attack_BtlFace");
        });

        // The length is read once the state is active, so the view closes about when one pass of
        // the clip ends.
        float duration = _animator.GetCurrentAnimatorStateInfo(0).length;
        yield return new WaitForSeconds(duration);
        Game.ViewManager.CloseView<BtlFaceView>(false, null);
    }

    public override void OnExit()
    {
        base.OnExit();
        UIUtils.SetLucidSprite(_img);
        _imgName = null;
    }

    public override void Stop()
    {
        base.Stop();
        if (_coroutine != null)
        {
            Game.Mono.StopCoroutine(_coroutine);
        }
        _coroutine = null;
    }
}
