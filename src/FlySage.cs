/***************
 * Fly Sage *
 ***************/
public class FlySage : FigureScript
{
}
