/// <summary>
/// Describes one visual effect: its name, display layer, anchor offset, start delay, play duration
/// and whether it scales. Instances come from the two static Initialize factories, because the
/// layer can only be set from inside this class.
/// </summary>
public class EffectUnit
{
    //--------------
	// getter/setter
	//--------------
    private string _layer = "FrontUI";

    public string name { get; set; }
	public EffectOffset offset { get; set; }
	public bool scaleEnable { get; set; }
    // delay display
    public float delay { get; set; }
    // duration play
    public float duration { get; set; }

	public string layer
	{
		get { return _layer; }
	}

    //--------------
	// constructor
	//--------------
    public EffectUnit() {}

    //-------------
	// method
	//-------------
    public static EffectUnit Initialize(
        string name,
        string layer,
        EffectOffset offset,
        float delay = 0f,
        bool scaleEnable = true
    )
    {
        // Layered overload: it sets the layer and scaleEnable, and duration stays 0.
        EffectUnit vo = new EffectUnit();
        vo.name = name;
        vo._layer = layer;
        vo.offset = offset;
        vo.scaleEnable = scaleEnable;
        vo.delay = delay;

        return vo;
    }
    
    /// <summary>
    /// Layerless overload: the layer keeps FrontUI, scaleEnable stays false, and duration is set;
    /// the processor's timers read that duration.
    /// </summary>
    public static EffectUnit Initialize(
        string name,
        EffectOffset offset,
        float delay = 0f,
        float duration = 0f
    )
    {
        EffectUnit vo = new EffectUnit();
        vo.name = name;
        vo.offset = offset;
        vo.delay = delay;
        vo.duration = duration;

        return vo;
    }
}
