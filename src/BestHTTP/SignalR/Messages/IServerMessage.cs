/*
 * A server message reports its kind and takes decoded data through Parse.
 */
namespace BestHTTP.SignalR.Messages
{
    public interface IServerMessage
    {
        MessageTypes Type { get; }

        void Parse(object data);
    }
}
