/*
 * Names why a request is retried: none, reconnect, authenticate or proxy authenticate.
 */
namespace BestHTTP
{
    enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate
    }
}
