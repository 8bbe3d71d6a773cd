/***************
 * Fly Sword *
 ***************/
public class FlySword : FigureScript
{
}
