/*
 * Drives one summon position's Animator through bool parameters and exposes its two effect objects
 * from uiComponents. PlayIdle turns Idle on and turns off every other bool except IsRarity. Most
 * other methods set only their own bool, so states build up until PlayIdle runs again.
 */
using UnityEngine;

public class SummonPosAnimatorController : CustomComponent 
{
    public Animator animator;
    public GameObject selectEffect;
    public GameObject effect_1;
    protected override void InitComponent()
    {
        base.InitComponent();
        animator = GetComponent<Animator>();
        effect_1 = uiComponents.objs[0];
        selectEffect = uiComponents.objs[1];
    }

    public void PlayIdle()
    {
        animator.SetBool("Idle",true);
        animator.SetBool("Disappear",false);
        animator.SetBool("Dark",false);
        animator.SetBool("Start",false);
        animator.SetBool("Touch",false);
        animator.SetBool("Select",false);
    }
    public void PlayDisappear()
    {
        animator.SetBool("Idle",false);
        animator.SetBool("Disappear",true);
    }

    public void PlayTouch()
    {
        animator.SetBool("Touch",true);
    }
    
    public void PlaySelectStatus()
    {
        animator.SetBool("Select",true);
        // Selecting clears Touch, so a touched position moves into the selected state.
        animator.SetBool("Touch",false);
    }
    public void SetUnSelectStatus()
    {
        animator.SetBool("Select",false);
    }

    public void SetSummonColorDark()
    {
        animator.SetBool("Dark",true);
    }

    public void PlayCenterSummonPosRarity()
    {
        animator.SetBool("IsRarity",true);
    }
}
