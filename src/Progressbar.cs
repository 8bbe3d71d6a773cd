/*
 * Wraps a child Text and a Slider to show a count alongside its progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class Progressbar : CustomComponent {

    public UIText barText;
    public Slider slider;

    protected override void InitComponent () {
        barText = GetComponentInChildren<Text> () as UIText;
        slider = GetComponent<Slider> ();
    }

    public void UpdateValue (int value, int maxValue) {
        slider.maxValue = maxValue;
        // Values 1 and 2 are raised to 3, while 0 or less and 3 or more pass through unchanged;
        // for example, 2 is drawn as 3.
        slider.value = value >= 3 || value <= 0 ? value : 3;
    }

    public void UpdateValue (int value) {
        slider.value = value >= 3 || value <= 0 ? value : 3;
    }

    public void UpdateText (int amount, int maxAmount) {
        barText.text = amount + "/" + maxAmount;
    }

    public void UpdateText (string text) {
        barText.text = text;
    }
}
