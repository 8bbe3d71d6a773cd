/******************
 * Armor Staff *
 ******************/
public class ArmorStaff : FigureScript
{
}
