/*
 * Evaluates condition strings such as "name;arg1;arg2" split on ';', looking up a checker by the
 * first field and passing it the rest. The registry is built on first lookup and holds one shared
 * instance per checker.
 */
using System;
using System.Collections.Generic;

public static class CheckerFactory
{
	private static Dictionary<string, Checker> _checkers;

	private static void InitCheckers()
	{
		_checkers = new Dictionary<string, Checker> ();

		// Dictionary.Add throws on a repeated key, so every registered checker name must be
		// distinct.
		_checkers.Add (AlwaysTrueChecker.name, new AlwaysTrueChecker ());
		_checkers.Add (CheckTopupPoints.name, new CheckTopupPoints ());
		_checkers.Add (CheckActorSiteStatus.name, new CheckActorSiteStatus ());
	}

	private static Checker GetChecker(string name)
	{
		if (_checkers == null) {
			InitCheckers();
		}
		Checker checker;
		if (!_checkers.TryGetValue (name, out checker)) {
			return null;
		} else {
			return checker;
		}
	}

	public static bool Check(string conditionStr, object data = null)
	{
		string[] values = FieldTransform.StringArrayTransform(conditionStr, ';');

		Checker checker = GetChecker(values[0]);

		// With only a name in the string, args stays null, so "always_true" can be used alone
		// because its checker ignores args.
		string[] args = null;
		if (values.Length > 1) {
			args = new string[values.Length - 1];
			Array.Copy (values, 1, args, 0, args.Length);
		}
	
		if (checker == null) {
			Log.Warn ("[WARNING] conditon not found!", values[0]);
			return false;
		}

		return checker.Check (args, data);
	
		
	}
}
