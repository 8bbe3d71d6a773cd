/// <summary>
/// Takes a snapshot of the header bar values at call time: the crystal amount from the actor's
/// money entry keyed 21, current stamina with its time value, and the configured stamina cap.
/// </summary>
public class HeadVO
{
    public HeadVO()
    {

    }
    public long crystalAmount{get;set;}

	public int staminaAmount{get;set;}

	public int staminaMaxAmount{get;set;}

	public long time{get;set;}

    public static HeadVO Initialize()
    {
        HeadVO headVO = new HeadVO();
        Money money = GameData.actor.money [21];
		headVO.crystalAmount = money.amount;
        headVO.staminaAmount = GameData.actor.stamina.value;
            headVO.staminaMaxAmount = ConfigValue.GetMaxStamina();
        headVO.time = GameData.actor.stamina.time;
        return headVO;
    }
}
