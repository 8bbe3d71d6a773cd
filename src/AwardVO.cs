/*
 * Turns award data into a display object from one of three sources: a name, icon and amount; an
 * Acquisition; or a server Reward. The two record-based factories look up the target's static data
 * by targetType and targetId and copy its name, icon and description. They then copy the amount,
 * id and type. Only the Reward path catches lookup failures: it logs them and returns the partly
 * filled object.
 */
using System;

public class AwardVO
{
    public AwardVO()
    {
    }

    public int id { get; set; }

    public String icon { get; set; }

    public long amount { get; set; }

    public string name { get; set; }

    public string description { get; set; }
    
    public int awardType { get; set; }

    public static AwardVO Initialize(string name, string icon, long amount)
    {
        AwardVO vo = new AwardVO();
        vo.name = name;
        vo.icon = icon;
        vo.amount = amount;

        return vo;
    }

    public static AwardVO Initialize(Acquisition acquisiton)
    {
        AwardVO vo = new AwardVO();

        // Attribute awards get no description in either factory, and unknown types get an empty
        // name and a placeholder icon.
        switch (acquisiton.targetType)
        {
            case ActorConstant.ACTOR_AWARD_TYPE_ARTICLE:
                Article article = DataHelper.GetArticle(acquisiton.targetId);
                vo.name = article.name;
			    vo.description = article.description;
                vo.icon = article.resource.icon1;
                break;
            case ActorConstant.ACTOR_AWARD_TYPE_ATTRIBUTE:
                ActorAttribute actorAttribute = DataHelper.GetActorAttribute(acquisiton.targetId);
                vo.name = actorAttribute.name;
                vo.icon = actorAttribute.resource.icon1;
                break;

            case ActorConstant.ACTOR_AWARD_TYPE_HERO:
                Hero hero = DataHelper.GetHero(acquisiton.targetId);
                vo.name = hero.name;
                vo.icon = hero.resource.icon1;
				vo.description = hero.description;
                break;

            case ActorConstant.ACTOR_AWARD_TYPE_CURRENCY:
                Currency currency = DataHelper.GetCurrency(acquisiton.targetId);
                vo.name = currency.name;
				vo.description = currency.description;
                vo.icon = currency.resource.icon1;

                break;

            default:
                vo.name = string.Empty;
                vo.icon = "UIMASK";
                break;
        }
        // Amount, id and type are assigned after the switch, so the default branch gets them too.
        vo.amount = acquisiton.amount;
        vo.id = acquisiton.targetId;
        vo.awardType = acquisiton.targetType;

        return vo;
    }

    /// <summary>
    /// 基于server api的keyedAward的奖励属性构造AwardVO
    /// </summary>
    public static AwardVO Initialize(Reward reward)
    {
        AwardVO vo = new AwardVO();
        
		// If a lookup returns null or has no resource, the exception is logged with the type and
		// id. The returned object may then have its name or icon set while amount, id and
		// awardType stay 0, because those are assigned after the switch.
		try
		{
            switch (reward.targetType)
            {
                case ActorConstant.ACTOR_AWARD_TYPE_ARTICLE:
                    Article article = DataHelper.GetArticle(reward.targetId);
                    vo.name = article.name;
                    vo.icon = article.resource.icon1;
                    vo.description = article.description;
                    break;
                case ActorConstant.ACTOR_AWARD_TYPE_ATTRIBUTE:
                    ActorAttribute actorAttribute = DataHelper.GetActorAttribute(reward.targetId);
                    vo.name = actorAttribute.name;
                    vo.icon = actorAttribute.resource.icon1;

                    break;

                case ActorConstant.ACTOR_AWARD_TYPE_HERO:
                    Hero hero = DataHelper.GetHero(reward.targetId);
                    vo.name = hero.name;
                    vo.icon = hero.resource.icon1;
                    vo.description = hero.description;
                    break;

                case ActorConstant.ACTOR_AWARD_TYPE_CURRENCY:
                    Currency currency = DataHelper.GetCurrency(reward.targetId);
                    vo.name = currency.name;
                    vo.icon = currency.resource.icon1;
                    vo.description = currency.description;
                    break;

                default:
                    vo.name = string.Empty;
                    // This placeholder icon differs from the one the Acquisition factory uses for
                    // unknown types.
                    vo.icon = "lucid";
                    break;
            }
            vo.amount = reward.amount;
            vo.id = reward.targetId;
            vo.awardType = reward.targetType;
        }
        catch(Exception ex)
        {
			Log.Error (ex);
			Log.Error ("award is error, targetType " + reward.targetType + " targetId " + reward.targetId);
        }

        return vo;
    }
}
