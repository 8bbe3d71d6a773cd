namespace MelneMex
{
    /// <summary>
    /// A listener of an EventDispatcher: it receives the event that was dispatched.
    /// </summary>
    public delegate void CEventHandler(CEvent evt);
}
