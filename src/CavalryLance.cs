/******************
 * Cavalry Lance *
 ******************/
public class CavalryLance : FigureScript
{
}
