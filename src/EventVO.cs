/*
 * Plain event record with an id, an sn number, an image URL, a path, and begin and end times.
 */
using SimpleJSON;
using UnityEngine;

public class EventVO:Model
{
    public int id { get; set; }
    public int sn { get; set; }
    public string imageUrl { get; set; }
    public string path { get; set; }
    public long begainTime { get; set; }
    public long endTime { get; set; }
}
