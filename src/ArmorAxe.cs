/*****************
 * Armor Axe *
 *****************/
public class ArmorAxe : FigureScript
{
}
