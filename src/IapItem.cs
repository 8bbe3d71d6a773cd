/// <summary>
/// Base in-app purchase entry with display data and an iapType. CheckActive treats a null or empty
/// openCheck as active and otherwise defers to CheckerFactory.Check. GetTotalAmount returns 0 here
/// and is virtual so subclasses can override it.
/// </summary>
public class IapItem : CModel
{
    public int id { get; set; }
    public int sn { get; set; }
    public string name { get; set; }
    public string resourceCode { get; set; }
    public string description { get; set; }
    public string openCondition { get; set; }
    public string openCheck { get; set; }
    public IapType iapType { get; set; }

    public Resource resource
    {
        get
        {
            return DataHelper.GetResource(resourceCode);
        }
    }

    public bool CheckActive()
    {
        return  string.IsNullOrEmpty(openCheck) || CheckerFactory.Check(openCheck, null);
    }

    public virtual long GetTotalAmount()
    {
        return 0;
    }
}
