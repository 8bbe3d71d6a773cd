/// <summary>
/// Base for named conditions: each subclass hides the static name with its own key, and Compare
/// applies a trimmed symbol (==, &lt;, &lt;=, &gt;, &gt;=) through CompareTo, logging and returning
/// false for any other symbol.
/// </summary>
abstract class Checker
{
	public static string name;

	public abstract bool Check(string[] args, object data);

	public static bool Compare<T>(T a, T b, string compareSymbol) where T : System.IComparable<T> 
	{
		compareSymbol = compareSymbol.Trim();
		switch(compareSymbol)
		{
		case "==":
			return (a.CompareTo(b) == 0);
		case "<":
			return (a.CompareTo(b) < 0);
		case "<=":
			return (a.CompareTo(b) <= 0);
		case ">":
			return (a.CompareTo(b) > 0);
		case ">=":
			return (a.CompareTo(b) >= 0);
		}

		Log.Error("!!!WARNING: Illicit compare symbol. (" + compareSymbol + ")");

		return false;
	}
}
