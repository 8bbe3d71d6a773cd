/*
 * Holds a list of hero head slots; Clean clears the base component and then each slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeadSlotCell : CustomComponent
{
	public List<HeroHeadSlot> slots;
	public int teamNum { get; set; }
	public override void Clean()
	{
		base.Clean();
		this.slots.ForEach(delegate(HeroHeadSlot heroHeadSlot)
		{
			heroHeadSlot.Clean();
		});
	}
}
