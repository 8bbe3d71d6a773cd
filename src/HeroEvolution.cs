/*
 * Evolution row linking a source hero id to a target hero id, with a required star and level. Its
 * consumeArticles string is parsed like HeroAdvance's: semicolon-separated 'id|count' pairs, each
 * becoming an ObjectValue<int>, so '7|3' gives obj 7 and value 3.
 */
using System.Collections.Generic;

public class HeroEvolution:CModel
{
    public int targetHeroId { get; set; }
    public int fromHeroId { get; set; }
    public List<ObjectValue<int>> consumeArticles { get; set; }
    public int star { get; set; }
    public int level { get; set; }

    public override void SetValueForKey(string key, object val)
    {
        switch( key )
        {
        case "consumeArticles":
            string[] strs = FieldTransform.StringArrayTransform(val as string);
            consumeArticles = strs.Map(s =>
            {
                int[] ints = FieldTransform.IntArrayTransform(s,FieldTransform.SEPARATE_VERTICAL_BAR);
                ObjectValue<int> ov = new ObjectValue<int>();
                ov.obj = ints[0];
                ov.value = ints[1];
                return ov;
            });
            break;
        default:
            base.SetValueForKey(key, val);
            break;
        }
    }
}
