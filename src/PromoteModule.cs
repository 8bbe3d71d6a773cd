using TinyTeam.UI;
using UnityEngine;

/// <summary>
/// Integer grid coordinate. The parameterless constructor leaves both axes at 0.
/// </summary>
public class ICoord
{
    public int x;
    public int y;

    public ICoord()
    {
    }

    /// <summary>
    /// Values are stored as given, with no range check, so negative coordinates are kept.
    /// </summary>
    public ICoord(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}

/// <summary>
/// Byte-backed with explicit values; new entries must stay within 0 to 255.
/// </summary>
public enum ViewContainerType : byte
{

    /// <summary>
    /// normal UI:login,channel,notice,...
    /// </summary>
    BACKUICANAS = 0,


    /// <summary>
    /// From back to front:tips view/full-sreeen view/scene ui(main city ui,...)/modal window
    /// </summary>
    FRONTUICANVAS = 1
}


/// <summary>
/// Define the structure of Tips view
/// Vertical:tips view structure is up/down
/// Horizontal:tips view structure is left/right
/// </summary>
public enum TipsDirection : int
{
    /// <summary>
    /// VERTICAL is 0 and HORIZONTAL is 1 by declaration order. Reordering the members changes their
    /// values.
    /// </summary>
    VERTICAL,
    HORIZONTAL
}


/// <summary>
/// ViewType defined for UISystem,to help determine the nesting between the types of displays
/// Mutual exclusion same level,the lower the level of display will be changed to the previous level directly after closing the upper page.
/// This is a setting for displaying UI.
/// </summary>
public enum ViewType : byte
{
    /// <summary>
    /// Unknow,internal type
    /// </summary>
    MODAL_WINDOW_UNKNOW = 0,

    /// <summary>
    /// The form is completed modal for Tips's nested absolute top-level forms.Not recommended development without special requirements
    /// FULLSCREEN:Exclusive full-screen background
    /// </summary>
    MODAL_WINDOW_TIPS = 1,
    
    /// <summary>
    /// The form is completed modal for Mobile-Terminal UI's nested absolute top-level forms.Not recommended development without special requirements
    /// </summary>
    MODAL_WINDOW_SCENE = 2,

    /// <summary>
    /// Exclusive full-screen background,for login,channel,create user,create role,modify setting,...
    /// Cannot be stacked with other 2 types
    /// FULLSCREEN:Exclusive full-screen background
    /// </summary>
    MODAL_WINDOW_FULL = 3,

    /// <summary>
    /// Exclusive full-screen background,for login,channel,create user,create role,modify setting,...
    /// Cannot be stacked with other 2 types
    /// FULLSCREEN:Non full-screen background,for defualt dialog,for nested window type dialog
    /// </summary>
    MODAL_DIALOG_FULL = 4,
    /// <summary>
    /// [tow button dialog]
    /// </summary>
    MODAL_DIALOG_BIG = 5,
    /// <summary>
    /// [one button dialog]
    /// </summary>
    MODAL_DIALOG_MIDDLE = 6,
    /// <summary>
    /// [notification bar dialog]
    /// </summary>
    MODAL_DIALOG_SMALL = 7,
    /// <summary>
    /// Views of this type and above go on the back stack: full-screen windows and dialogs.
    /// </summary>
    CONTROLLER_PAGE_VIEW = MODAL_WINDOW_FULL
}
