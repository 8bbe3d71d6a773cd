/*****************
 * Armor Sage *
 *****************/
public class ArmorSage : FigureScript
{
}
