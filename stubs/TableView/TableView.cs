// Stand-in of the TableView list for uGUI (TableView, TableViewCell, ITableViewDataSource, in the
// global namespace as the game uses them), not its code. A TableView sits on a ScrollRect: setting
// its dataSource reloads it. It asks the data source for the number of rows and each row's height,
// sets the content's height to their sum and shows the rows that the view shows (by the ScrollRect's
// position, again whenever it scrolls): each from the data source's cell, put under the content,
// stretched to its width and placed top-down. A cell whose row leaves the view is hidden and kept for
// GetReusableCell under its reuseIdentifier.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public interface ITableViewDataSource
{
    int GetNumberOfRowsForTableView(TableView tableView);
    float GetHeightForRowInTableView(TableView tableView, int row);
    TableViewCell GetCellForRowInTableView(TableView tableView, int row);
}

public class TableViewCell : MonoBehaviour
{
    /// <summary>Cells with the same identifier are interchangeable; by default the cell's class name.</summary>
    public virtual string reuseIdentifier => GetType().Name;
}

[RequireComponent(typeof(ScrollRect))]
public class TableView : MonoBehaviour
{
    ITableViewDataSource _dataSource;
    ScrollRect _scrollRect;
    float[] _heights = new float[0], _tops = new float[0];
    readonly Dictionary<int, TableViewCell> _visible = new Dictionary<int, TableViewCell>();
    readonly Dictionary<string, List<TableViewCell>> _reusable = new Dictionary<string, List<TableViewCell>>();
    bool _refreshing, _dirty;

    public ITableViewDataSource dataSource
    {
        get => _dataSource;
        set { _dataSource = value; ReloadData(); }
    }

    /// <summary>A hidden cell with this identifier, taken out of the pool, or null.</summary>
    public TableViewCell GetReusableCell(string reuseIdentifier)
    {
        if (!_reusable.TryGetValue(reuseIdentifier, out var pool)) return null;
        pool.RemoveAll(c => c == null);
        if (pool.Count == 0) return null;
        var cell = pool[pool.Count - 1];
        pool.RemoveAt(pool.Count - 1);
        return cell;
    }

    /// <summary>The cell that shows the row now, or null when the row is not in view.</summary>
    public TableViewCell GetCellAtRow(int row) => _visible.TryGetValue(row, out var cell) && cell != null ? cell : null;

    /// <summary>Asks the data source for the row's height again and lays the rows out anew.</summary>
    public void NotifyCellDimensionsChanged(int row)
    {
        if (_dataSource == null || row < 0 || row >= _heights.Length) return;
        _heights[row] = _dataSource.GetHeightForRowInTableView(this, row);
        Layout();
    }

    /// <summary>Forgets the shown cells (they go to the pool) and builds the rows again from the data source.</summary>
    public void ReloadData()
    {
        if (_scrollRect == null)
        {
            _scrollRect = GetComponent<ScrollRect>();
            _scrollRect.onValueChanged.AddListener(_ => Refresh());
        }
        foreach (var row in _visible.Keys.ToList()) Recycle(row);
        int rows = _dataSource == null ? 0 : _dataSource.GetNumberOfRowsForTableView(this);
        _heights = Enumerable.Range(0, rows).Select(r => _dataSource.GetHeightForRowInTableView(this, r)).ToArray();
        Layout();
    }

    void Layout()
    {
        _tops = new float[_heights.Length];
        for (int r = 1; r < _heights.Length; r++) _tops[r] = _tops[r - 1] + _heights[r - 1];
        var content = _scrollRect.content;
        if (content != null)
        {
            float total = _heights.Sum();
            content.sizeDelta = new Vector2(content.sizeDelta.x, content.sizeDelta.y + total - content.rect.height);
        }
        if (_refreshing) _dirty = true; else Refresh();
    }

    // Shows the rows that meet the view (all of them when the view has no height) and hides the rest.
    void Refresh()
    {
        if (_dataSource == null || _scrollRect == null || _scrollRect.content == null) return;
        _refreshing = true;
        try
        {
            do
            {
                _dirty = false;
                var (from, to) = VisibleSpan();
                foreach (var row in _visible.Keys.Where(r => !InView(r, from, to)).ToList()) Recycle(row);
                for (int r = 0; r < _heights.Length && !_dirty; r++)
                {
                    if (!InView(r, from, to)) continue;
                    if (!_visible.TryGetValue(r, out var cell) || cell == null)
                        _visible[r] = cell = Show(_dataSource.GetCellForRowInTableView(this, r));
                    if (cell != null) Place(cell, r);
                }
            } while (_dirty);
        }
        finally { _refreshing = false; }
    }

    bool InView(int row, float from, float to) => row < _heights.Length && _tops[row] + _heights[row] > from && _tops[row] < to;

    // The part of the content (from its top) that the view shows.
    (float from, float to) VisibleSpan()
    {
        var content = _scrollRect.content;
        var view = _scrollRect.viewport != null ? _scrollRect.viewport : (RectTransform)_scrollRect.transform;
        float viewHeight = view.rect.height, hidden = content.rect.height - viewHeight;
        if (viewHeight <= 0f) return (0f, float.MaxValue);
        float from = hidden > 0f ? (1f - Mathf.Clamp01(_scrollRect.verticalNormalizedPosition)) * hidden : 0f;
        return (from, from + viewHeight);
    }

    TableViewCell Show(TableViewCell cell)
    {
        if (cell == null) return null;
        if (cell.transform.parent != _scrollRect.content) cell.transform.SetParent(_scrollRect.content, false);
        if (!cell.gameObject.activeSelf) cell.gameObject.SetActive(true);
        return cell;
    }

    // Stretched across the content's width, its top edge at the row's top.
    void Place(TableViewCell cell, int row)
    {
        var rt = cell.transform as RectTransform ?? cell.gameObject.AddComponent<RectTransform>();
        rt.anchorMin = new Vector2(0f, 1f);
        rt.anchorMax = new Vector2(1f, 1f);
        rt.sizeDelta = new Vector2(0f, _heights[row]);
        rt.anchoredPosition = new Vector2(0f, -_tops[row] - (1f - rt.pivot.y) * _heights[row]);
    }

    void Recycle(int row)
    {
        var cell = _visible[row];
        _visible.Remove(row);
        if (cell == null) return;
        cell.gameObject.SetActive(false);
        if (!_reusable.TryGetValue(cell.reuseIdentifier, out var pool)) _reusable[cell.reuseIdentifier] = pool = new List<TableViewCell>();
        if (!pool.Contains(cell)) pool.Add(cell);
    }
}
