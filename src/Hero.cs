/*
 * Hero figure that loads its evolutions and skills by id from DataHelper on first read and keeps
 * them. Star rows are looked up again on every GetStar call.
 */
using System.Collections.Generic;

public class Hero : Figure
{
    private List<HeroEvolution> _evolutions;
    private Dictionary<int, HeroSkill> _heroSkills;
    public List<HeroEvolution> evolutions
    {
        get
        {
            // A null result is not kept, so the lookup repeats on the next read.
            return _evolutions ?? (_evolutions = DataHelper.GetHeroEvolutions(id));
        }
    }

    public Dictionary<int, HeroSkill> heroSkills
    {
        get
        {
            if(null == _heroSkills)
            {
                _heroSkills = DataHelper.GetHeroSkills(id);
            }
            return _heroSkills ?? (_heroSkills = DataHelper.GetHeroSkills(id));
        }
    }

    public HeroSkill GetHeroSkill(int category)
    {
        HeroSkill item;
        // Returns null when the hero has no skill in the given category.
        return heroSkills.TryGetValue(category, out item)? item : null;
    }

    public HeroStar GetStar(int star)
    {
        return DataHelper.GetHeroStar(id, star);
    }
    
}
