/*
 * Shows a team number in a text bound from uiComponents. Setting TeamNum stores the value and
 * updates the text, so InitComponent must run before the first assignment.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamNumItem : CustomComponent
{
    private int _teamNum;

    public int TeamNum
    {
        get { return _teamNum; }
        set
        {
            _teamNum = value;
            _teamNumText.text = _teamNum.ToString();
        }
    }

    private UIText _teamNumText;
    public Image BGImage;

    protected override void InitComponent()
    {
        base.InitComponent();
        _teamNumText = uiComponents.texts[0] as UIText;
        BGImage = uiComponents.images[0];
    }
}
