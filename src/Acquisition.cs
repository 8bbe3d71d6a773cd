/// <summary>
/// Holds one acquisition record with an id, a target type and id, and an amount; resource and
/// targetName recompute on every read by passing targetType and targetId to GetResource and
/// GetName.
/// </summary>
public class Acquisition : CModel {

	public Acquisition() {}

	public long id { get; set; }
	public int targetType { get; set; }
	public int targetId { get; set; }
	public long amount { get; set; }

	public static Resource GetResource(int targetType, int targetId) {
		return null;
	}

	public static string GetName(int targetType, int targetId) {
		return string.Empty;
	}

	public Resource resource { get { return GetResource(targetType, targetId); } }
	public string targetName { get { return GetName(targetType, targetId); } }
}
