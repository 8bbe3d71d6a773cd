/******************
 * Cavalry Sword *
 ******************/
public class CavalrySword : FigureScript
{
}
