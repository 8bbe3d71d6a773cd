/*
 * Check-in dialog that lists the view model's entries five per row in a TableView, with a confirm
 * button that claims the current day when allowed. OnEnter reloads the entries and the row count
 * before registering the view as the table's data source. The table's callbacks then clone or
 * reuse cells from one hidden template and feed each cell its row slice.
 */
using System;
using System.Collections.Generic;
using UnicLegend;
using UnityEngine;
using UnityEngine.UI;

public class CheckInView : Dialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "CheckInPanel";

    private UIText _titleText;
    private UIButton _confirmButton;
    private CheckInCell _checkInCell;
    private ScrollRect _scrollView;
    private TableView _tableView;
    private List<CheckInVO> _checkInDatas;

    private CheckInViewModel _viewModel;

    private int _row;

    public override void Init()
    {
        base.Init();
        _viewModel = Game.ViewModelManager.checkInViewModel;
        InitComponent();
    }

    private void InitComponent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _confirmButton = uiComponents.buttons[0] as UIButton;
        _confirmButton.buttonText.text = Game.LOC_TEXT("BTN_12");
        // The layout object becomes a hidden template cell: it is initialized, moved under the
        // dialog root and deactivated, and each new row is cloned from it.
        _checkInCell = uiComponents.objs[0].AddComponent<CheckInCell>();
        _scrollView = uiComponents.scrollRects[0];
        _tableView = _scrollView.gameObject.AddComponent<TableView>();
        _checkInCell.Initialize();
        _checkInCell.transform.SetParent(transform);
        _checkInCell.gameObject.SetActive(false);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        RefreshTitleText();
        _checkInDatas = _viewModel.GetCheckInData();
        // The row count is the number of entries divided by five, rounded up; 31 entries give 7
        // rows, and the last row holds one item.
        _row = GetRowByCheckInData(_checkInDatas);
        _scrollView.verticalNormalizedPosition = 1.0f;
        // Assigned last because the data-source callbacks read _checkInDatas and _row.
        _tableView.dataSource = this;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirmButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();
    }

    private void OnClickConfirmButton(GameObject go)
    {
        // When claiming is allowed, the dialog closes inside the claim callback. The reward popup
        // is shown only for a non-empty result, and CHECKIN_VIEW_CLOSE is sent only when that
        // popup's callback runs.
        var isCanCheckIn = _viewModel.CheckCanCheckIn();
        if (isCanCheckIn)
        {
            _viewModel.ClaimCheckIn(_viewModel.checkDay, (vos) =>
            {
                Close();
                if (Utils.IsEmpty(vos) == false)
                {
                    GameUtil.ShowCombatAwards(vos, () =>
                    {
                        GameData.actor.Notify("CHECKIN_VIEW_CLOSE");
                    });
                }
            });
            return;
        }

        Close();
    }

    /// <summary>
    /// The title shows the record value modulo 30: 45 shows 15, and a value of 0 or a missing
    /// record shows 0. A nonzero multiple of 30 shows 0 when the record's time is before the
    /// current server time, and 30 otherwise.
    /// </summary>
    private void RefreshTitleText()
    {
        if (GameData.actor.checkInRecord != null)
        {
            if (GameData.actor.checkInRecord.value % 30 == 0 && GameData.actor.checkInRecord.value != 0)
            {
                if (GameData.actor.checkInRecord.time < TimeUtil.ServerMilliseconds)
                {
                    _titleText.text = Game.LOC_TEXT("CHECK_IN_VIEW_01", 0);
                }
                else
                {
                    _titleText.text = Game.LOC_TEXT("CHECK_IN_VIEW_01", 30);
                }
            }
            else
            {
                _titleText.text = Game.LOC_TEXT("CHECK_IN_VIEW_01", GameData.actor.checkInRecord.value % 30);
            }
        }
        else
        {
            _titleText.text = Game.LOC_TEXT("CHECK_IN_VIEW_01", 0);
        }
    }

    private int GetRowByCheckInData(List<CheckInVO> checkInData)
    {
        var count = 0;
        count = (int)System.Math.Ceiling(checkInData.Count / 5d);
        return count;
    }

    /// <summary>
    /// Returns the five entries for a row, clipped at the end of the list; with 12 entries, row 2
    /// covers indices 10 to 14 and yields only 10 and 11.
    /// </summary>
    private List<CheckInVO> GetCheckInDataByRow(int row)
    {
        var datalist = new List<CheckInVO>();

        var count = row * 5;
        for (int i = count; i < (count + 5); i++)
        {
            if (i < _checkInDatas.Count)
            {
                datalist.Add(_checkInDatas[i]);
            }
        }

        return datalist;
    }

    #region 滚动条代理接口

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _row;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return 208;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // A reused cell skips setup. A new cell is cloned from the template, placed under the
        // scroll content at unit scale, activated (the template itself is inactive), then
        // initialized.
        var temCell = tableView.GetReusableCell(_checkInCell.reuseIdentifier) as CheckInCell;
        if (temCell == null)
        {
            temCell = Instantiate(_checkInCell);
            temCell.transform.SetParent(_scrollView.content, false);
            temCell.transform.localScale = Vector3.one;
            temCell.gameObject.SetActive(true);
            temCell.Initialize();
        }

        temCell.name = "checkInCell" + row;
        var celldata = GetCheckInDataByRow(row);
        temCell.UpdateCheckInCell(celldata);
        return temCell;
    }

    #endregion
}
