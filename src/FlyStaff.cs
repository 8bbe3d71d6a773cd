/****************
 * Fly Staff *
 ****************/
public class FlyStaff : FigureScript
{
}
