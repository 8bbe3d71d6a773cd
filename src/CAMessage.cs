/// <summary>
/// Holds an action result: success means code is exactly "0", errorCode parses code or gives -1,
/// and ToString shows message only on failure.
/// </summary>
public class CAMessage
{
	public string action { get; set; }

	public string code { get; set; }

	public string message { get; set; }

	public bool OK
	{
		get {
			return code == "0";
		}
	}

	public int errorCode
	{
		get {
			int value;
			if (int.TryParse (code, out value)) {
				return value;
			}
			return -1;
		}
	}

	public override string ToString()
	{
		return string.Format ("action: {0}, {1}", action, OK ? "true" : message);
	}
}
