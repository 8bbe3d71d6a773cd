/*
 * Holds one arena award tier for display: score, rank and percent bounds with ready-made range
 * strings, a current-tier flag, the award list, an icon and a tier number. Each of the three
 * static factories sets only the type key, the icon and isCurrent = false. Callers fill in the
 * bounds, the ranges and the awards afterwards.
 */
using System.Collections.Generic;

public class ArenaAwardTypeVO
{
    public string arenaAwardType { get; set; }

    public int maxScore { get; set; }

    public int minScore { get; set; }

    public string scoreRange { get; set; }

    public int minRank { get; set; }

    public int maxRank { get; set; }

    public string rankRange { get; set; }
    public int minPercent { get; set; }

    public int maxPercent { get; set; }

    public string percentRange { get; set; }

    public bool isCurrent { get; set; }


    public List<AwardVO> awards { get; set; }

    public string icon { get; set; }

    public int tier { get; set; }

    public static ArenaAwardTypeVO InitializeRankVO()
    {
        ArenaAwardTypeVO vo = new ArenaAwardTypeVO();
        vo.arenaAwardType = "award_type_rank_score";
        vo.isCurrent = false;
        vo.icon = "icon_arena_rank";


        return vo;
    }

    public static ArenaAwardTypeVO InitializeAttackScoreVO()
    {
        ArenaAwardTypeVO vo = new ArenaAwardTypeVO();
        vo.arenaAwardType = "award_type_attack_score";
        vo.isCurrent = false;

        vo.icon = "icon_arena_score";

        return vo;
    }

    public static ArenaAwardTypeVO InitializeDefenceScoreVO()
    {
        ArenaAwardTypeVO vo = new ArenaAwardTypeVO();
        // Defence uses the same score icon as the attack-score factory, so only arenaAwardType
        // tells these two apart.
        vo.arenaAwardType = "award_type_defence_score";
        vo.isCurrent = false;

        vo.icon = "icon_arena_score";


        return vo;
    }
}
