/*
 * Drives the summon panel's Animator through an Idle bool and a SummonHero trigger. InitComponent
 * and PlayStartSummonAnimation set the same start state: Idle off and any pending SummonHero
 * trigger cleared.
 */
using UnityEngine;

public class SummonPanelAnimatorController : CustomComponent
{
    private Animator animator;
    protected override void InitComponent()
    {
        base.InitComponent();
        animator = GetComponent<Animator>();
        animator.SetBool("Idle",false);
        animator.ResetTrigger("SummonHero");
    }

    public void PlayStartSummonAnimation()
    {
        animator.SetBool("Idle",false);
        animator.ResetTrigger("SummonHero");
    }

    public void PlayIdleAnimation()
    {
        animator.SetBool("Idle",true);
    }

    public void PlaySummonHeroAnimation()
    {
        animator.SetTrigger("SummonHero");
    }
}
