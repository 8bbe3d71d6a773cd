/// <summary>
/// Plain promotion record with an id, an sn, a name and a description.
/// </summary>
public class IapPromotion : CModel
{
    public int id { get; set; }
    public int sn { get; set; }
    public string name { get; set; }
    public string description { get; set; }
}
