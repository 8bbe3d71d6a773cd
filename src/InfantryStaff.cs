/*******************
 * Infantry Staff *
 *******************/
public class InfantryStaff : FigureScript
{
}
