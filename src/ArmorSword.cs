/*****************
 * Armor Sword *
 *****************/
public class ArmorSword : FigureScript
{
}
