/// <summary>
/// Help tip with a string key, an sn number and a description; its Resource is fetched through
/// DataHelper by resourceCode on each read.
/// </summary>
public class HelpTip:CModel
{
    public HelpTip()
    {
    }

    public string key { get; set; }
    public int sn { get; set; }

    public string description { get; set; }
    public string resourceCode { get; set; }

    public Resource resource
    {
        get
        {
            return DataHelper.GetResource(resourceCode);
        }
    }
}
