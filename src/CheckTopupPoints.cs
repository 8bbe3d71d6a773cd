/// <summary>
/// Compares the actor's top-up points, counted as 0 when there is no actor, with args[1] using the
/// symbol in args[0].
/// </summary>
class CheckTopupPoints : Checker
{
	public static new string name = "check_topup_points";

	public override bool Check(string[] args, object data)
	{
		string compareSymbol = args[0];
		int needPoints = Utils.CheckInt(args[1]);

		int topupPoints = GameData.actor == null ? 0 : GameData.actor.topupPoints;

		return Compare(topupPoints, needPoints, compareSymbol);
	}

}
