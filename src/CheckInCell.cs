/*
 * Row of up to five check-in items; Initialize turns the cell's first child into item slot 0,
 * which also serves as the template for the other slots.
 */
using System.Collections.Generic;
using UnicLegend;
using UnityEngine;

public class CheckInCell : TableViewCell
{
    private CheckInItem _checkInItem;
    public CheckInItem[] checkInItems = new CheckInItem[5];

    public void Initialize()
    {
        _checkInItem = transform.GetChild(0).gameObject.AddComponent<CheckInItem>();
        _checkInItem.Initialize();
        checkInItems[0] = _checkInItem;
    }

    /// <summary>
    /// Walks all five slots: a missing slot is cloned from _checkInItem under this cell, slots with
    /// data are shown and filled, and the rest are hidden. For example, three entries show slots 0
    /// to 2 and hide 3 and 4. Initialize must run first, since it sets _checkInItem.
    /// </summary>
    public void UpdateCheckInCell(List<CheckInVO> cellData)
    {
        for (int i = 0; i < checkInItems.Length; i++)
        {
            CheckInItem checkInItem;
            if (checkInItems[i] != null)
                checkInItem = checkInItems[i];
            else
            {
                checkInItem = Instantiate(_checkInItem, transform, false);
                checkInItem.Initialize();
                checkInItems[i] = checkInItem;
            }
            if (i < cellData.Count)
            {
                var data = cellData[i];
                checkInItem.gameObject.SetActive(true);
                checkInItem.UpdatePrefab(data);
            }
            else
            {
                checkInItems[i].gameObject.SetActive(false);
            }
        }
    }
}
