/***************
 * Fly Bow *
 ***************/
public class FlyBow : FigureScript
{
}
