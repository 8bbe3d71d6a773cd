/// <summary>
/// Something that applies its effect through a single parameterless Apply call.
/// </summary>
internal interface IResult
{
    void Apply();
}
