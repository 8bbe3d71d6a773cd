/******************
 * Cavalry Axe *
 ******************/
public class CavalryAxe : FigureScript
{
}
