/// <summary>
/// Attribute descriptor with id and name, whose resource is looked up through DataHelper by
/// resourceCode on each read.
/// </summary>
public class HTAttribute:IdName
{
    public HTAttribute()
    {
    }

    public string resourceCode { get; set; }

    public Resource resource
    {
        get
        {
            return DataHelper.GetResource(resourceCode);
        }
    }
}

public class ActorAttribute:HTAttribute
{
    public ActorAttribute()
    {
    }
}

/// <summary>
/// Adds a maximum value and a description.
/// </summary>
public class RoleAttribute:HTAttribute
{
    public RoleAttribute()
    {
    }

    public int maxValue { get; set; }
    public string description { get; set; }
}
