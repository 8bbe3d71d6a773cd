/*
 * Drives the object's Animator through its "Open" and "Close" bool parameters. Opening also clears
 * Close, while closing leaves Open as it was.
 */
using UnityEngine;

public class ButtonAnimatorController : CustomComponent {

    public Animator animator;

    protected override void InitComponent()
    {
        base.InitComponent();
        animator = GetComponent<Animator>();
    }

    public void PlayOpenAnimation()
    {
        animator.SetBool("Open", true);
        animator.SetBool("Close", false);
    }

    public void PlayCloseAnimation()
    {
        animator.SetBool("Close", true);
    }
}
