// Stand-in of the ScrollRectItemsAdapter plug-in (frame8): its namespace frame8.ScrollRectItemsAdapter.Util,
// imported by the game (ViewManager) and never used.
namespace frame8.ScrollRectItemsAdapter.Util { }
