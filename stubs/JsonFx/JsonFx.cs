// Stand-in of the JsonFx library: its namespace JsonFx.Json, imported by the game (LocalArena,
// LocalChainTeams, LocalSummon, StoryVO) and never used.
namespace JsonFx.Json { }
