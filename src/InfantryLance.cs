/******************
 * Infantry Lance *
 ******************/
public class InfantryLance : FigureScript
{
}
