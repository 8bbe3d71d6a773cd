/*
 * An event object passed through EventDispatcher, made of a type string that is usually one of the
 * constants below, an optional data payload and a target.
 */
using UnityEngine;


namespace MelneMex
{
    public class CEvent
    {
        #region Event Definitions
        public const string ADDED = "ADDED";
        public const string REMOVED = "REMOVED";
        public const string COMPLETE = "COMPLETE";
        public const string CHANGE = "CHANGE";
        public const string OPEN = "OPEN";
        public const string CLOSE = "CLOSE";
        #endregion

        public CEvent() { }

        public CEvent(string type)
        {
            this.type = type;
        }

        public CEvent(string type, object data)
        {
            this.type = type;
            this.data = data;
        }

        /// <summary>
        /// Left settable so the dispatcher can fill it with itself when the sender left it null.
        /// </summary>
        public object target { get; set; } 

        public string type { get; protected set; }

        public object data { get; protected set; }
    }
}
