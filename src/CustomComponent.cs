/*
 * Base for UI pieces that read their parts from a UIComponents on the same object. Initialize
 * fetches it once and calls the overridable InitComponent. Later calls do nothing while
 * uiComponents is set.
 */
using UnityEngine;

public class CustomComponent : MonoBehaviour, ICustomComponent
{
    protected UIComponents uiComponents;

    public CustomComponent() { }

    public virtual CustomComponent Initialize()
    {
        if (uiComponents == null)
        {
            uiComponents = gameObject.GetComponent<UIComponents>();
            InitComponent();
        }
        return this;
    }

    protected virtual void InitComponent()
    {
       
    }

    public virtual void Clean()
    {
        
    }

    /// <summary>
    /// Requires uiComponents to be set, so it must follow Initialize. It empties every slot array,
    /// destroys the UIComponents at once and nulls the field.
    /// </summary>
    public virtual void Unload()
    {
        System.Array.Clear(uiComponents.buttons, 0, uiComponents.buttons.Length);
        System.Array.Clear(uiComponents.texts, 0, uiComponents.texts.Length);
        System.Array.Clear(uiComponents.images, 0, uiComponents.images.Length);
        System.Array.Clear(uiComponents.toggles, 0, uiComponents.toggles.Length);
        System.Array.Clear(uiComponents.sliders, 0, uiComponents.sliders.Length);
        System.Array.Clear(uiComponents.inputs, 0, uiComponents.inputs.Length);
        System.Array.Clear(uiComponents.scrollRects, 0, uiComponents.scrollRects.Length);
        System.Array.Clear(uiComponents.objs, 0, uiComponents.objs.Length);
        GameObject.DestroyImmediate(uiComponents, true);
        uiComponents = null;
    }
}
