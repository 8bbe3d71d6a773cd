/// <summary>
/// Plain record pairing a resource name with a version string.
/// </summary>
public class HotfixResource
{
    public string name { get; set; }

    public string version { get; set; }

    public HotfixResource()
    {
    }
}
