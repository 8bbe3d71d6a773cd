/// <summary>
/// Registered condition that passes regardless of its arguments or data.
/// </summary>
class AlwaysTrueChecker : Checker
{
	public static new string name = "always_true";

	public override bool Check(string[] args, object data)
	{
		return true;
	}

}
