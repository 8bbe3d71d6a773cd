/***************
 * Fly Axe *
 ***************/
public class FlyAxe : FigureScript
{
}
