/// <summary>
/// Base of the plain managers that the game keeps one of (TipsManager, made by Game.Init;
/// TweenManager, all static). They are not MonoBehaviours and are not created through
/// SingletonBase&lt;T&gt;: their callers name no type argument.
/// </summary>
public abstract class SingleBase
{
}
