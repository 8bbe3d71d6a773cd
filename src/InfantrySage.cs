/******************
 * Infantry Sage *
 ******************/
public class InfantrySage : FigureScript
{
}
