/*
 * Emotion record that decodes the pos key from a JSON string into a Vector2 and hands every other
 * key to the base setter.
 */
using UnityEngine;

public class Emotion:CModel
{
    public int heroId { get; set; }
    public int emotion_type { get; set; }
    public Vector2 pos { get; set; }
    public override void SetValueForKey(string key, object val)
    {
        if(key == "pos")
        {
            string str = val as string;
            pos = JSON.Decode<Vector2>(str);
        }
        else
        {
            base.SetValueForKey(key, val);
        }
    }
}
