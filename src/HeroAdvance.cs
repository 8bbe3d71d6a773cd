/*
 * Advancement requirement row: star, minimum level, grade, color and consumed articles.
 * consumeArticles arrives as semicolon-separated 'id|count' entries, each turned into an
 * ObjectValue<int> with obj as the first number and value as the second. For example,
 * '101|5;102|2' yields two entries.
 */
using System.Collections.Generic;

public class HeroAdvance:CModel
{
    public int star { get; set; }
    public int minLevel { get; set; }

    public int grade { get; set; }

    public int color { get; set; }

    public List<ObjectValue<int>> consumeArticles { get; set; }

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
