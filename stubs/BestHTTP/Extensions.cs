// Stand-in of the BestHTTP library (not its code): the string helper of BestHTTP.Extensions that the
// game calls.
using System.Globalization;

namespace BestHTTP.Extensions
{
    public static class Extensions
    {
        /// <summary>The string as an int, or defaultValue when it does not parse.</summary>
        public static int ToInt32(this string str, int defaultValue = 0) => int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
    }
}
