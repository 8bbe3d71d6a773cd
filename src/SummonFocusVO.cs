/// <summary>
/// Display model for a summon focus, built from the player's summon record and the focus data it
/// refers to.
/// </summary>
public class SummonFocusVO
{
	public int focusId;
	public long startTime;
	public long endTime;
	public bool isFirstSummon;         // 首次召唤标识
	public string summonFocusImage;
	public string titleName;
	public bool isGoldTitle;

	public SummonFocusVO()
	{
	}

	public static SummonFocusVO TransFormActorSummonRecord(ActorSummonRecord actorSummonRecord)
	{
		SummonFocusVO summonFocusVO = new SummonFocusVO();
		SummonFocus summonFocus = DataHelper.GetSummonFocus(actorSummonRecord.summonFocusId);
		// A summon count of 0 marks a first summon; any other count, including a negative one,
		// does not.
		if (0 != actorSummonRecord.summonCount)
		{
			summonFocusVO.isFirstSummon = false;
		}
		else
		{
			summonFocusVO.isFirstSummon = true;
		}
		if (summonFocus.resource != null)
		{
			summonFocusVO.summonFocusImage = summonFocus.resource.image;
		}
		summonFocusVO.titleName = string.Format("{0}·{1}", summonFocus.title, summonFocus.name);
		System.DateTime start = System.Convert.ToDateTime(summonFocus.startTime);
		summonFocusVO.startTime = TimeUtil.DateToMilliseconds(start);
		System.DateTime end = System.Convert.ToDateTime(summonFocus.endTime);
		summonFocusVO.endTime = TimeUtil.DateToMilliseconds(end);

		long timeSub = summonFocusVO.endTime - summonFocusVO.startTime;
		// The bound 5 × 24 × 60 × 60 × 1000 equals 432,000,000, which is five days in
		// milliseconds, so a focus lasting five days or less gets the gold title.
		if (timeSub <= 5L * 24 * 60 * 60 * 1000)
		{
			summonFocusVO.isGoldTitle = true;
		}

		summonFocusVO.focusId = actorSummonRecord.summonFocusId;

		return summonFocusVO;
	}
}
