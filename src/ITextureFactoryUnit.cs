/// <summary>
/// A texture factory unit needs only to support Dispose.
/// </summary>
public interface ITextureFactoryUnit
{
    void Dispose();
}
