// Stand-in of the FullSerializer library (not its code): fsResult, the outcome of a serializer
// step, summed with + so that one failing member does not hide the others.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FullSerializer
{
    public struct fsResult
    {
        bool _failed;
        List<string> _messages; // the errors; only a failed result has any

        public static readonly fsResult Success = new fsResult();

        public static fsResult Fail(string error) => new fsResult { _failed = true, _messages = new List<string> { error } };

        public bool Succeeded => !_failed;
        public bool Failed => _failed;
        public string FormattedMessages => _messages == null ? string.Empty : string.Join(",\n", _messages);

        public static fsResult operator +(fsResult a, fsResult b)
        {
            if (!b._failed) return a;
            if (!a._failed) return b;
            return new fsResult { _failed = true, _messages = a._messages.Concat(b._messages).ToList() };
        }

        /// <summary>Throws when the step failed (this stand-in gives no warnings); returns the result otherwise.</summary>
        public fsResult AssertSuccessWithoutWarnings()
        {
            if (_failed) throw new Exception("FullSerializer: " + FormattedMessages);
            return this;
        }
    }
}
