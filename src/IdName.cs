/// <summary>
/// Base model adding an integer id and a name to CModel.
/// </summary>
public class IdName:CModel
{
    public IdName()
    {
    }

    public int id
    {
        get; set;
    }

    public string name
    {
        get; set;
    }
}
