/// <summary>
/// Currency record whose resource property fetches its Resource from DataHelper by resourceCode on
/// every read.
/// </summary>
public class Currency:CModel
{
    public int id { get; set; }
    public string name { get; set; }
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
