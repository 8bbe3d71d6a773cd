/*
 * The server change set that Actor.UpdateWithChanges applies piece by piece. Its converter
 * controls which JSON properties are read into the model.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

[fsObject(Converter = typeof(JsonConverter))]
public class ActorChanges 
{
	public List<Acquisition> acquisitions {get; set;}

	public IntJsonMap<IntJsonMap<object>> attributes {get; set;}

	public Dictionary<string, ActorTimeAttribute> timeAttributes {get; set;}

	public List<ActorChapter> chapters {get; set;}

	public ActorArticleChanges articles {get; set;}

	public ActorHeroChanges heroes {get; set;}

	public IntJsonMap<ActorHeroTeam> heroTeams {get; set;}

	public IntJsonMap<long> money {get; set;}

	private class JsonConverter : ModelConverter<ActorChanges>
	{
		protected override fsResult SerializeProperty(Dictionary<string, fsData> data, ref ActorChanges model, string propName)
		{
			var result = fsResult.Success;
			fsData propData;
			// A property that is missing or null in the JSON is skipped, and the model keeps its
			// current value.
			if (!data.TryGetValue(propName, out propData) || propData == null || propData.IsNull)
			{
				return result;
			}
			switch(propName)
			{
			case "attributes":
				// An attributes entry in the JSON is not read; the property is set to null
				// instead, and every other property goes through the base converter.
				model.attributes = null;
				break;
			default:
				result += base.SerializeProperty(data, ref model, propName);
				break;
			}
			return result;
		}
	}
}
