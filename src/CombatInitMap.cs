/*
 * Holds the grid size, ids and raw data of a battle map copied from a site map, and decodes
 * barriers when they are asked for.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombatInitMap
{
    public int id { get; set; }

    public int siteId { get; set; }

    public string name { get; set; }

    public int width { get; set; }

    public int height { get; set; }

    public string block { get; set; }

    public string data { get; set; }

    public static CombatInitMap TransformFromSiteMap(int siteId, SiteMap siteMap)
    {
        var map = new CombatInitMap();
        map.id = siteMap.id;
        map.siteId = siteId;
        map.width = siteMap.width;
        map.height = siteMap.height;
        map.data = siteMap.data;

        return map;
    }

    /// <summary>
    /// Decodes the block JSON on every read; TransformFromSiteMap leaves block unset, so maps built
    /// that way return an empty list.
    /// </summary>
    public List<SiteBarrier> blocks
    {
        get
        {
            return !string.IsNullOrEmpty(block) ? JSON.Decode<List<SiteBarrier>>(block) :
                new List<SiteBarrier>(); 
        }
    }
}
