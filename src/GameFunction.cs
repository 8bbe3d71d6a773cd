/*
 * Unlockable game function whose active state comes from passing its check expression to
 * CheckerFactory.Check with a null second argument. handPos is decoded from a JSON string, and a
 * null or empty value leaves it at its default zero vector; other keys go to the base setter.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class GameFunction : CModel
{
    public string code { get; set; }
    public string check { get; set; }
    public string unlockDialogTrigger { get; set; }
    public string closeMessage { get; set; }
    public string resourceCode { get; set; }
    public string unlockMessage { get; set; }
    public Vector2 handPos { get; set; }
    public string path { get; set; }

    public bool CheckActive()
    {
        return CheckerFactory.Check( check, null );
    }

    public override void SetValueForKey(string key, object val)
    {
        if(key == "handPos")
        {
            string temp = val as string;
            if(!String.IsNullOrEmpty(temp))
            {
                handPos = JSON.Decode<Vector2>(temp);
            }
        }
        else
        {
            base.SetValueForKey(key, val);
        }
    }
}
