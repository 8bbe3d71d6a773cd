/*
 * Two plain containers of grid tile lists. RangeVo holds reachable, hittable, extra-reachable and
 * stunttable lists. Range adds the owning instance id and team type, with danger, attack and stunt
 * areas. Every list holds Vector5 tiles.
 */
using System.Collections.Generic;

public class RangeVo
{
    public List<Vector5> reachable;
    public List<Vector5> hittable;
    public List<Vector5> reachableEx;
    public List<Vector5> stunttable;


    public RangeVo()
    {

    }
}


public class Range
{
    /// <summary>
    /// role(Queue)/trap(pool) instance id
    /// </summary>
    public string id;
    public int teamType;
    public List<Vector5> reachable;
    public List<Vector5> dangerArea;
    public List<Vector5> attackArea;
    public List<Vector5> reachableEx;
    public List<Vector5> stuntArea;
    public Range() { }

}
