/// <summary>
/// A grid tile with x, y and a type code. initialize sets all three fields, and point returns a new
/// Vector5 built from x and y with type 0.
/// </summary>
public class TileVo
{
    public TileVo()
    {
    }

    public int x
    {
        get;
        set;
    }

    public int y
    {
        get;
        set;
    }

    public int type
    {
        get;
        set;
    }

    public static TileVo initialize(int x, int y, int type)
    {
        TileVo vo = new TileVo();
        vo.x = x;
        vo.y = y;
        vo.type = type;
        return vo;
    }

    /// <summary>
    /// Each read builds a new Vector5 value, so changing the result does not change the tile.
    /// </summary>
    public Vector5 point
    {
        get
        {
            return new Vector5(this.x, this.y);
        }
    }
}
