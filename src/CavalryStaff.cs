/*******************
 * Cavalry Staff *
 *******************/
public class CavalryStaff : FigureScript
{
}
