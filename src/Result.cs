/*
 * Wraps an API result together with the actor changes and side messages that came with it.
 * SetMessages turns the messages JSON object into typed lists stored under the keys task and
 * changes. Apply then pushes those messages, followed by the top-level changes, into
 * GameData.actor. Apply does nothing unless both GameData.initialBean and GameData.actor are set.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;
using FullSerializer;

/// <summary>
/// API返回结果对象。使用泛型兼容数据格式。<see cref="IResult"/>。
/// </summary>
/// <typeparam name="T"></typeparam>
public class Result<T> : IResult
{
    /// <summary>
    /// 结果数据。
    /// </summary>
    public T result { get; set; }
    /// <summary>
    /// 角色数据变更。
    /// </summary>
    public ActorChanges changes { get; set; }
    /// <summary>
    /// 消息。
    /// </summary>
    public Dictionary<string, object> messages { get; set; }

    public void SetMessages(fsData data)
    {
        if (data == null || data.IsNull)
        {
            messages = null;
            return;
        }
        if (data.IsDictionary)
        {
            Dictionary<string, fsData> dic = data.AsDictionary;
            // Only the task and changes keys are read; any other key in the object is dropped.
            messages = new Dictionary<string, object>(dic.Count);
            fsData fd;
            if(dic.TryGetValue("task",out fd))
            {
                messages.Add("task",JSON.Decode<List<ActorTask>>(fd));
            }
            if(dic.TryGetValue("changes",out fd))
            {
                messages.Add("changes", JSON.Decode<List<ActorChanges>>(fd));
            }
        }
        else
        {
            // Anything that is neither null nor a JSON object, such as an array, is rejected with
            // an exception naming its type.
            throw new System.Exception("Unexpected fsData for messages. > " + data.Type);
        }
    }

    /// <summary>
    /// 应用变化到当前角色数据。
    /// </summary>
    public void Apply()
    {
        if (GameData.initialBean == null || GameData.actor == null) return;
        if(!Utils.IsEmpty(messages))
        {
            // An exception while applying messages is logged rather than thrown, so the top-level
            // changes below are still applied.
            try {
                foreach (var pair in messages)
                {
                    switch(pair.Key)
                    {
                        case "task":
                            GameData.actor.UpdateTasks(pair.Value as List<ActorTask>);
                            break;
                        case "changes":
                            List<ActorChanges> changes = pair.Value as List<ActorChanges>;
                            // Only the first entry of the decoded changes list is applied.
                            GameData.actor.UpdateWithChanges(changes[0]);
                            break;
                    }
                }
            }
            catch(Exception e)
            {
                Log.Error("Handle message got exception:",e);
            }

        }
        // Runs after the messages, so these changes are applied last.
        GameData.actor.UpdateWithChanges(this.changes);
    }
}
