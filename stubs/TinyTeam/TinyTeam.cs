// Stand-in of the TinyTeam UI framework: its namespace TinyTeam.UI, imported by the game (DialogueVO,
// ISceneMap, ITileMap, ITipTileMap, PromoteModule) and never used.
namespace TinyTeam.UI { }
