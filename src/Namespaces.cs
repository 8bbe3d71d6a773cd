// The game's own namespaces that files still import but that hold nothing any more: each only has
// to exist for those `using` lines.
namespace C { }
namespace Common.Serializer { }
namespace Dict { }
namespace DragonU3DSDK.Asset { }
namespace DragonU3DSDK.Network.API.Component { }
namespace DragonU3DSDK.Network.API.Protocol { }
namespace DutyDeferred { }
namespace Extensions { }
namespace GameDataEditor { }
namespace GameDataMock { }
namespace GameUtils { }
namespace LorriraCommon { }
namespace LorriraObject { }
namespace RO { }
namespace SPacket { }
namespace TinyFramework { }
namespace UI { }
namespace UIFramework { }
namespace UnicCommon { }
namespace UnicLegend { }
namespace UnicPopSysMessage { }
