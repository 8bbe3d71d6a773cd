// Stand-in of the SimpleJson library: its namespace, imported by the game (ApplePurchase) and never
// used.
namespace SimpleJson { }
