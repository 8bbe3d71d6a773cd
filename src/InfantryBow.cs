/******************
 * Infantry Bow *
 ******************/
public class InfantryBow : FigureScript
{
}
