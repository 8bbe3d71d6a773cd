/*****************
 * Cavalry Bow *
 *****************/
public class CavalryBow : FigureScript
{
}
