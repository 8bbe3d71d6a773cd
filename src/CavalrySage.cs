/******************
 * Cavalry Sage *
 ******************/
public class CavalrySage : FigureScript
{
}
