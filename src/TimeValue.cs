/*
 * An id and value pair from IdValue, with an added time.
 */
using Extensions;
/// <summary>
/// 附带时间属性的Id与Value
/// </summary>
public class TimeValue : IdValue<int>
{
    public TimeValue(int id, int value) : base(id, value)
    {
    }

    public long time { get; set; }
}
