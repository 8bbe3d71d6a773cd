/*
 * A mail definition with its attachments, plus ActorMail, which ties one mail to an actor with a
 * receive time, a status and an attachment status. A custom converter reads the JSON property
 * "params" into parameters.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

[fsObject(Converter = typeof(JsonConverter))]
public class Mail 
{ 
	public long id {get; set;}

	public int type {get; set;}

	public string code {get; set;}

	public string subject {get; set;}

	public string content {get; set;}

	public int iconUnreadType {get; set;}

	public int iconUnreadId {get; set;}

	public int iconReadType {get; set;}

	public int iconReadId {get; set;}

	public IdName sender {get; set;}

	public long createTime {get; set;}

	public string parameters {get; set;}

	public bool autoDelete {get; set;}

	public List<MailAttachment> attachments {get; set;}

	private class JsonConverter : ModelConverter<Mail>
	{
		protected override fsResult SerializeProperty(Dictionary<string, fsData> data, ref Mail model, string propName)
		{
			var result = fsResult.Success;
			fsData propData;
			// Missing or null properties are skipped, and the model keeps its current value.
			if (!data.TryGetValue(propName, out propData) || propData == null || propData.IsNull)
			{
				return result;
			}
			switch(propName)
			{
			case "params":
				// The JSON name params differs from the property name, so it is copied here as a
				// string.
				model.parameters = propData.AsString;
				break;
			default:
				result += base.SerializeProperty(data, ref model, propName);
				break;
			}
			return result;
		}
	}
}

/// <summary>
/// An Acquisition tagged with the id of the mail it belongs to.
/// </summary>
public class MailAttachment : Acquisition 
{
	public long mailId {get; set;}


}


public class ActorMail 
{
	public long id {get; set;}

	public long actorId {get; set;}

	public Mail mail {get; set;}

	public long receiveTime {get; set;}

	public int status {get; set;}

	public int attachmentStatus {get; set;}
}
