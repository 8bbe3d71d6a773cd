using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The widgets of a prefab that its view script picks up by index, filled on the prefab's root.
/// Every array starts empty, so views may clear them without null checks.
/// </summary>
public class UIComponents : MonoBehaviour
{
    public GameObject[] objs = new GameObject[0];
    public Text[] texts = new Text[0];
    public Button[] buttons = new Button[0];
    public Image[] images = new Image[0];
    public ScrollRect[] scrollRects = new ScrollRect[0];
    public Slider[] sliders = new Slider[0];
    public InputField[] inputs = new InputField[0];
    public Toggle[] toggles = new Toggle[0];
}
