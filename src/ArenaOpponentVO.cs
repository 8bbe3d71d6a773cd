/*
 * Builds the arena opponent entry shown to the player, either from raw values or from an
 * ArenaActor. TransformArenaActor takes the player name from the actor and the hero name and image
 * from the hero at team members[1]. It turns the team's power into a score range whose lower end
 * drops by ten percent for each team member after the first.
 */
using System;

/// <summary>
/// 竞技场对手信息
/// </summary>
public class ArenaOpponentVO
{
    public ArenaOpponentVO()
    {
        
    }

    public ArenaOpponentVO(long actorId, int step, String scoreRange, String imageName)
    {
        this.actorId = actorId;
        this.step = step;
        this.scoreRange = scoreRange;
        this.imageName = imageName;
        // The display name is a fixed prefix followed by the actor id; TransformArenaActor sets
        // the actor's own name instead.
        this.playerName = "玩家" + this.actorId;
    }

    public long actorId { get; set; }

    public int step { get; set; }

    public String scoreRange { get; set; }

    public String imageName { get; set; }

    public String firstHeroName { get; set; }

    public String playerName { get; set; }

    public int maxScore { get; set; }

    public int diff { get; set; }


    /// <summary>
    /// Instance method that ignores this object and returns a new, empty one.
    /// </summary>
    public ArenaOpponentVO Initialise()
    {
        ArenaOpponentVO vo = new ArenaOpponentVO();

        return vo;
    }

    public static ArenaOpponentVO TransformArenaActor(ArenaActor arenaActor, int diff, int teamMemberCount )
    {
        ArenaOpponentVO vo = new ArenaOpponentVO();
        vo.actorId = arenaActor.actor.id;
        vo.step = arenaActor.arenaTier;
        vo.playerName = arenaActor.actor.name;

        // Any exception while reading members[1] or the hero is only logged at debug level, which
        // leaves firstHeroName and imageName unset.
        try
        {
            int heroId = arenaActor.team.members[1].heroId;
			Hero hero = DataHelper.GetHero(heroId);
            // If the hero or its resource is not found, the miss is logged and a fixed default
            // image is used; firstHeroName is set only when the hero exists.
            if (hero != null)
            {
                vo.firstHeroName = hero.name;
                if (hero.resource != null)
                {
                    vo.imageName = hero.resource.image + "_summon";
                }
                else
                {
                    Log.Error(string.Format("hero {0} resource not find", hero.id));
                    vo.imageName = "image_yuni1_summon";
                }
            }
            else
            {
                Log.Error(string.Format("hero {0} not find", heroId));
                vo.imageName = "image_yuni1_summon";
            }
        }
        catch (Exception e)
        {
            Log.Debug(e);
        }

        int maxScore = arenaActor.team.power;
        // Example: power 1000 with 3 members gives floor(1000 * 80 / 100f) = 800, so scoreRange is
        // "+800~1000"; with 1 member the minimum equals the maximum and the single-value form is
        // used.
        int minScore = (int)Math.Floor(maxScore * (100 - (teamMemberCount - 1) * 10) / 100f);

        if (maxScore == minScore)
        {
            vo.scoreRange = "  +" + maxScore;
        }
        else
        {
            vo.scoreRange = "+" + minScore + "~" + maxScore;
        }


        vo.maxScore = maxScore;
        vo.diff = diff;

        return vo;
    }
}
