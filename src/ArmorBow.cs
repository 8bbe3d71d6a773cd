/*****************
 * Armor Bow *
 *****************/
public class ArmorBow : FigureScript
{
}
