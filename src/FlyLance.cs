/***************
 * Fly Lance *
 ***************/
public class FlyLance : FigureScript
{
}
