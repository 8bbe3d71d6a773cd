// Stand-in of the EasingCore library: its namespace, imported by the game (SummonView) and never used.
namespace EasingCore { }
