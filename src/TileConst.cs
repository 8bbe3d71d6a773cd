/// <summary>
/// 战斗地图上一格的类型（TileMap.GetTileType）, 同 GameConstant.TILE_TYPE_*
/// </summary>
public static class TileConst
{
    /// <summary>
    /// Each value is taken from the matching GameConstant tile type, so a tile type can be compared
    /// against either name, and a value changed in GameConstant changes here as well.
    /// </summary>
    public const int TILE_NULL = GameConstant.TILE_TYPE_NULL;                                     // 范围外
    public const int TILE_ATTACK_MOVE_ATTACKABLE = GameConstant.TILE_TYPE_REACHABLE;              // 可移动
    public const int TILE_TARGET_POINT = GameConstant.TILE_TYPE_HITTABLE;                         // 可攻击的空格
    public const int TILE_ATTACK_MOVE_ATTACKABLE_ATTACKABLE = GameConstant.TILE_TYPE_HITTARGET;   // 可攻击的敌人
    public const int TILE_SUPPORT_MOVE_SUPPORTABLE = GameConstant.TILE_TYPE_SUPPORTTARGET;        // 可支援的队友
    public const int TILE_ATTACK_MOVE = GameConstant.TILE_TYPE_OWNER;                             // 自己的格子
    public const int TILE_SUPPORT = GameConstant.TILE_TYPE_HADROLE_1;                             // 移动范围内有角色
    public const int TILE_ATTACK = GameConstant.TILE_TYPE_HADROLE_2;                              // 范围外有角色
    /// <summary>
    /// The extended move range has its own GameConstant constant, apart from TILE_TYPE_REACHABLE
    /// used for the plain move range.
    /// </summary>
    public const int TILE_SUPPORT_MOVE_ATTACKABLE_ATTACKABLE = GameConstant.TILE_TYPE_REACHABLEEX; // 扩展的移动范围
}
