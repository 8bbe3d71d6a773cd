/// <summary>
/// A view piece that is set up on demand, cleaned when its view leaves and unloaded with it.
/// </summary>
public interface ICustomComponent
{
    CustomComponent Initialize();

    void Clean();

    void Unload();
}
