/*
 * Copies a tag's id and script, using an empty script when the tag has no resource.
 */
using GameDataMock;

public class CombatInitTag
{
    public int id { get; set; }

    public string script { get; set; }

    public virtual CombatInitTag TransformFromTag(Tag tag)
    {
        this.id = tag.id;
        this.script = tag.resource == null ? string.Empty : tag.resource.script;
        return this;
    }
}
