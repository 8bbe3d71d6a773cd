namespace BestHTTP.Authentication
{
    /// <summary>
    /// Supported authentications types.
    /// </summary>
    public enum AuthenticationTypes
    {
        /// <summary>
        /// Unknown authentication type. Internal use only.
        /// </summary>
        Unknown, 

        /// <summary>
        /// http://tools.ietf.org/html/rfc2617#section-2
        /// </summary>
        Basic, 

        /// <summary>
        /// http://tools.ietf.org/html/rfc2617#section-3
        /// </summary>
        Digest
    }
}
