/*
 * Base for the hero-screen panels. It holds the panel root and, once BindButton is called, the tab
 * button whose selection animation and text style follow Show and Hide. Without BindButton, Show
 * and Hide only toggle the root object.
 */
using UnityEngine;

public abstract class HeroBaseView
{

    public UIComponents uiComponents;
    protected UIButton bindButton;
    protected GameObject selectImage;
    protected HeroViewType heroViewType;
    protected Animator animator;

    public HeroBaseView(UIComponents uiComponents)
    {
        this.uiComponents = uiComponents;
    }

    /// <summary>
    /// Child 1 of the tab button is taken as its selection image and is hidden at first. The button
    /// must carry an Animator, because Show and Hide drive its "Click" bool through this reference.
    /// </summary>
    public virtual void BindButton(UIButton bindButton)
    {
        this.bindButton = bindButton;
        selectImage = bindButton.transform.GetChild(1).gameObject;
        selectImage.gameObject.SetActive(false);
        animator = bindButton.GetComponent<Animator>();
    }

    /// <summary>
    /// The tab effects run only when selectImage is set, which means only after BindButton.
    /// </summary>
    public virtual void Show()
    {
        uiComponents.gameObject.SetActive(true); 
        if (selectImage != null)
        {
            PlaySelectAnimation();
            (bindButton.buttonText as UIText).StyleName = "1_40_C001_4_C007";
        }
    }

    public virtual void Hide() 
    {
        uiComponents.gameObject.SetActive(false);
        if (selectImage != null)
        {
            PlayIdleAnimation();
            (bindButton.buttonText as UIText).StyleName = "1_32_C003_0_C001";
        }
    }

    /// <summary>
    /// Looked up through the ViewManager on each access rather than cached.
    /// </summary>
    public MainHeroView heroView { get { return Game.ViewManager.GetView<MainHeroView>(); } }

    private void PlaySelectAnimation()
    {
        animator.SetBool("Click", true);
    }

    private void PlayIdleAnimation()
    {
        animator.SetBool("Click", false);
    }
}
