/// <summary>
///  MSValue(枚举类型)模型。
/// </summary>
public class MSValue
{
	/// <summary>
	/// ID.
	/// </summary>
	public int id { get; set; }

	/// <summary>
	/// Code。
	/// </summary>
	public string code { get; set; }

	/// <summary>
	/// 名称。
	/// </summary>
	public string name { get; set; }

	/// <summary>
	/// 描述。
	/// </summary>
	public string description { get; set; }
}
