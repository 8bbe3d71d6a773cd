/*
 * Shows an attribute as a number and a slider fill, with an optional "+n" box for an increase.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RoleAttributeGroup2 : CustomComponent {

    private Text _valeText;
    private Slider _slider;
    private GameObject _addBox;

    protected override void InitComponent () {
        base.InitComponent ();
        _valeText = uiComponents.texts [0];
        _slider = uiComponents.sliders [0];
        _addBox = uiComponents.objs [0];
    }

    public void UpdateValue (int value, int maxValue) {
        _valeText.text = value.ToString ();
        _slider.maxValue = maxValue;
        _slider.value = value;
    }

    public void ShowUpValue (int upValue) {
        // Zero or negative increases return early without hiding the box, so a box shown earlier
        // stays visible until HideUpValue.
        if (upValue <= 0)
            return;
        _addBox.gameObject.SetActive (true);
        _addBox.transform.GetComponentInChildren<Text> ().text = "+" + upValue;
    }

    public void HideUpValue () {
        _addBox.gameObject.SetActive (false);
    }
}
