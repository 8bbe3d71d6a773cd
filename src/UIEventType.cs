/// <summary>
/// UI pointer events numbered from 1: click and double click.
/// </summary>
public enum UIEventType
{
    POINT_CLICK = 1,
    POINT_DOUBLE_CLICK = 2,
}
