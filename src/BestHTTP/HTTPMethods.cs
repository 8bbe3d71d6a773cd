namespace BestHTTP
{
    /// <summary>
    /// Supported HTTP verbs / methods. For more info visit the W3C page: http://www.w3.org/Protocols/rfc2616/rfc2616-sec9.html#sec9
    /// </summary>
    public enum HTTPMethods : byte { Get, Head, Post, Put, Delete, Patch, Merge}
}
