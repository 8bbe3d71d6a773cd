using System.Collections.Generic;
namespace BestHTTP.SignalR.JsonEncoders
{
    /// <summary>
    /// DecodeMessage returns a dictionary, so a message must be a JSON object at the top level.
    /// </summary>
    public interface IJsonEncoder
    {
        /// <summary>
        /// Encodes a .net object into a json string.
        /// </summary>
        string Encode(object obj);

        /// <summary>
        /// Decodes a message into a Dictionary.
        /// </summary>
        IDictionary<string, object> DecodeMessage(string json);
    }
}
