/*
 * SignalR protocol versions, stored as a byte from 0 to 2.
 */
namespace BestHTTP.SignalR
{
    public enum ProtocolVersions : byte
    {
        Protocol_2_0 = 0,
        Protocol_2_1 = 1,
        Protocol_2_2 = 2
    }
}
