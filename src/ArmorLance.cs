/*****************
 * Armor Lance *
 *****************/
public class ArmorLance : FigureScript
{
}
