/*
 * Holds one role stat as a base value plus separate buff and debuff modifiers, with metadata
 * copied from the attribute table by id, and formats the stat as rich-text strings for display.
 */
using System;

public class AttributeVO
{
	public int id;
	public int value;
	public int maxValue;
	public int buffValue;
	public int debuffValue;
	public string description;
	public string icon;
	public string name;

	public AttributeVO ()
	{
	}

	/// <summary>
	/// Reads the table entry for id once; maxValue, description, icon and name all come from it.
	/// </summary>
	public AttributeVO (int id)
	{
		this.id = id;
		var attribute = DataHelper.GetRoleAttribute (id);
		this.maxValue = attribute.maxValue;
		this.description = attribute.description;
		this.icon = attribute.resource.icon1;
		this.name = attribute.name;
	}

	/// <summary>
	/// Modifiers are summed with their own signs: value 100, buff 20 and debuff -30 give 90.
	/// </summary>
	public int resultValue {
		get { return this.value + this.buffValue + this.debuffValue; }
	}

	/// <summary>
	/// Compares the sum with the base value alone, so the example above (90 below 100) gets the
	/// second colour tag, and an unchanged total prints with no tag.
	/// </summary>
	public string resultformatValue {
		get {
			string formattedStr = String.Empty;
			if (this.resultValue > this.value) {
				formattedStr = String.Format ("<color=#7BFF33FF>{0}</color>", this.resultValue);
			} else if (this.resultValue < this.value) {
				formattedStr = String.Format ("<color=#FF6161FF>{0}</color>", this.resultValue);
			} else {
				formattedStr = this.resultValue.ToString ();
			}
			return formattedStr;
		}
	}

	public string ShowValue {
		get {
			string result = String.Format("<color=#FFFFFFFF>{0}</color>", this.value);
			// A negative modifier carries its own minus sign, so only positive ones get an
			// explicit plus.
			if (buffValue != 0) {
				if (buffValue > 0) {
					result += String.Format ("  {0}<color=#7BFF33FF> +{1}</color>", Game.LOC_TEXT("HERO_DETAIL_018"), buffValue);
				} else {
					result += String.Format ("  {0}<color=#FF6161FF> {1}</color>", Game.LOC_TEXT("HERO_DETAIL_018"), buffValue);
				}
			}
			if (debuffValue != 0) {
				if (this.debuffValue > 0) {
					result += String.Format ("  {0}<color=#7BFF33FF> +{1}</color>", Game.LOC_TEXT("HERO_DETAIL_018"), debuffValue);
				} else {
					result += String.Format ("  {0}<color=#FF6161FF> {1}</color>", Game.LOC_TEXT("HERO_DETAIL_018"), debuffValue);
				}
			}
			return result;
		}
	}
}
