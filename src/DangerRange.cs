/*
 * Draws outlined areas on a tile grid in two layers. When the map toggle is on, the first layer is
 * the union of every defense-team range, drawn with type 1 (purple). The second layer is the union
 * of ranges for units toggled through UpdateUnitRange, drawn with type 2 (red). Each marked tile
 * is broken into four corner Dots, which are grouped by point. The number of Dots at a point and
 * the sum of their slot values choose a sprite and rotation, stored per tile in _tileVos.
 * UpdateDangerRange then applies these to pooled DangerTile objects and blanks pooled tiles that
 * are no longer listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SRF;
using UnityEngine;
using UnityEngine.UI;

public class DangerRange : CustomComponent
{
	private GameObject _tileItem;

	private Dictionary<string, DangerTile> _dangerRange;

	private bool _enableMapRange;

	private List<Range> _ranges;

	private List<string> _unites;

	private readonly Dictionary<string, DangerTileVO> _tileVos = new Dictionary<string, DangerTileVO>();

	/// <summary>
	/// These are the four corner offsets of a tile, with corner index sn 0 to 3 and slot values 0,
	/// 2, 4 and 8. Together with the Dot count, the sum at a point tells which corners met there.
	/// </summary>
	private readonly List<Dot> _dots = new List<Dot>
	{
		Dot.Init(-0.5f, -0.5f, 0, 0),
		Dot.Init(-0.5f, 0.5f, 1, 2),
		Dot.Init(0.5f, 0.5f, 2, 4),
		Dot.Init(0.5f, -0.5f, 3, 8)
	};

	protected override void InitComponent()
	{
		this._tileItem = this.uiComponents.objs[1];
		this._dangerRange = new Dictionary<string, DangerTile>();
		this._unites = new List<string>();
	}

	private DangerTile GetDangerTile(string key)
	{
		// Tiles are pooled by "x_y" key: each is cloned from the prefab under this transform once,
		// then reused on later redraws.
		if (this._dangerRange.ContainsKey(key))
		{
			return this._dangerRange[key];
		}
		DangerTile dangerTile = UnityEngine.Object.Instantiate<GameObject>(this._tileItem, base.transform, false).AddComponent<DangerTile>();
		dangerTile.Initialize();
		this._dangerRange[key] = dangerTile;
		return dangerTile;
	}

	public void UpdateMapRange()
	{
		// Each call flips the defense layer on or off, then redraws.
		this._enableMapRange = !this._enableMapRange;
		this.ShowMapRange();
	}

	private void ShowMapRange()
	{
		// _tileVos is rebuilt on every redraw. The unit layer is written after the map layer, so
		// on a tile that both mark, the red entry replaces the purple one.
		this._tileVos.Clear();
		if (this._enableMapRange)
		{
			Dictionary<string, List<Dot>> outline = this.InitMapOutLine();
			this.UpdateDangerTileList(outline, 1);
		}
		Dictionary<string, List<Dot>> outline2 = this.InitUnitesOutLine();
		this.UpdateDangerTileList(outline2, 2);
		this.UpdateDangerRange();
	}

	private void UpdateDangerRange()
	{
		// Scans keys "0_0" through "11_15": keys with a VO get its sprite, pooled tiles without
		// one are blanked, and unmarked keys never create a tile.
		for (int i = 0; i < 16; i++)
		{
			for (int j = 0; j < 12; j++)
			{
				string text = j + "_" + i;
				if (this._tileVos.ContainsKey(text))
				{
					DangerTileVO vo = this._tileVos[text];
					DangerTile dangerTile = this.GetDangerTile(text);
					dangerTile.UpdateSprite(vo);
				}
				else if (this._dangerRange.ContainsKey(text))
				{
					DangerTile dangerTile2 = this._dangerRange[text];
					dangerTile2.UpdateSprite();
				}
			}
		}
	}

	public void UpdateUnitRange(SpriteComponent role)
	{
		// Nothing happens until RefresRange has supplied ranges.
		if (this._ranges == null)
		{
			return;
		}
		// Membership is toggled: an unknown id is added and a known id is removed, and both layers
		// are redrawn.
		string text = this._unites.Find((string str) => str == role.id);
		if (string.IsNullOrEmpty(text))
		{
			text = role.id;
			this._unites.Add(text);
		}
		else
		{
			if (this._dangerRange == null)
			{
				return;
			}
			this._unites.Remove(text);
		}
		this.ShowMapRange();
	}

	public void RefresRange(List<Range> ranges)
	{
		this._ranges = ranges;
		this.ShowMapRange();
	}

	private Dictionary<string, List<Dot>> InitMapOutLine()
	{
		Dictionary<string, Vector5> dictionary = new Dictionary<string, Vector5>();
		if (this._enableMapRange)
		{
			// Only defense-team ranges feed this layer. dangerArea and reachable are merged, and
			// keying by tile leaves one entry for a tile that is in both lists.
			this._ranges.ForEach(delegate(Range range)
			{
				if (range.teamType != CombatConstant.COMBAT_TEAM_TYPE_DEFENSE)
				{
					return;
				}
				List<Vector5> dangerArea = range.dangerArea;
				List<Vector5> reachable = range.reachable;
				dangerArea.ForEach(delegate(Vector5 tp)
				{
					dictionary[tp.key] = tp;
				});
				reachable.ForEach(delegate(Vector5 tp)
				{
					dictionary[tp.key] = tp;
				});
			});
		}
		Dictionary<string, List<Dot>> outline = this.GetOutline(dictionary.Values.ToList<Vector5>());
		return outline;
	}

	private Dictionary<string, List<Dot>> InitUnitesOutLine()
	{
		Dictionary<string, Vector5> dictionary = new Dictionary<string, Vector5>();
		if (this._unites.Count > 0)
		{
			this._unites.ForEach(delegate(string id)
			{
				// Ids with no matching range in _ranges add nothing.
				Range range = this._ranges.Find((Range a) => a.id == id);
				if (range == null)
				{
					return;
				}
				List<Vector5> dangerArea = range.dangerArea;
				List<Vector5> reachable = range.reachable;
				dangerArea.ForEach(delegate(Vector5 tp)
				{
					dictionary[tp.key] = tp;
				});
				reachable.ForEach(delegate(Vector5 tp)
				{
					dictionary[tp.key] = tp;
				});
			});
		}
		Dictionary<string, List<Dot>> outline = this.GetOutline(dictionary.Values.ToList<Vector5>());
		return outline;
	}

	private void UpdateDangerTileList(Dictionary<string, List<Dot>> outline, int type)
	{
		// Each outline entry is one corner point, together with the Dots that the marked tiles
		// sharing it put there.
		foreach (KeyValuePair<string, List<Dot>> dots in outline)
		{
			List<Dot> value = dots.Value;
			int count = value.Count;
			switch (count)
			{
			// A point touched by only one Dot gives that tile sprite 1, turned sn quarter turns.
			case 1:
			{
				Dot dot = value[0];
				this._tileVos[dot.tp.key] = DangerTileVO.Initialize().UpdateTileSprite(dot, dot.even, type);
				break;
			}
			case 2:
			{
				// With two Dots the sum picks the shape; for example, slots 0 and 1 give 0+2=2,
				// which is sprite 2 at 90 degrees.
				int even2 = value[0].even + value[1].even;
				value.ForEach(delegate(Dot dot)
				{
					this._tileVos[dot.tp.key] = DangerTileVO.Initialize().UpdateTileSprite2(dot, even2, type);
				});
				break;
			}
			case 3:
			{
				// Three distinct slot values can only sum to 6, 10, 12 or 14; for example, slots
				// 1, 2 and 3 give 2+4+8=14, which goes to UpdateTileSprite7.
				int even = value[0].even + value[1].even + value[2].even;
				switch (even)
				{
				case 10:
					value.ForEach(delegate(Dot dot)
					{
						this._tileVos[dot.tp.key] = DangerTileVO.Initialize().UpdateTileSprite5(dot, even, type);
					});
					break;
				case 11:
					break;
				case 12:
					value.ForEach(delegate(Dot dot)
					{
						this._tileVos[dot.tp.key] = DangerTileVO.Initialize().UpdateTileSprite3(dot, even, type);
					});
					break;
				case 13:
					break;
				case 14:
					value.ForEach(delegate(Dot dot)
					{
						this._tileVos[dot.tp.key] = DangerTileVO.Initialize().UpdateTileSprite7(dot, even, type);
					});
					break;
				default:
					if (even == 6)
					{
						value.ForEach(delegate(Dot dot)
						{
							this._tileVos[dot.tp.key] = DangerTileVO.Initialize().UpdateTileSprite6(dot, even, type);
						});
					}
					break;
				}
				break;
			}
			case 4:
				// Four Dots mean all four tiles around the point are marked. Each of them gets
				// sprite 3, and an existing entry is updated in place instead of being replaced.
				value.ForEach(delegate(Dot dot)
				{
					string key = dot.tp.key;
					if (this._tileVos.ContainsKey(key))
					{
						this._tileVos[key].UPdateTileSprite8(dot, dot.even, type);
					}
					else
					{
						this._tileVos[key] = DangerTileVO.Initialize().UPdateTileSprite8(dot, dot.even, type);
					}
				});
				break;
			}
		}
	}

	private Dictionary<string, List<Dot>> GetOutline(List<Vector5> tps)
	{
		Dictionary<string, List<Dot>> dots = new Dictionary<string, List<Dot>>();
		// Every tile adds four Dots, one per corner offset, grouped under the point's key. For
		// example, a tile at (3,4) adds points (2.5,3.5), (2.5,4.5), (3.5,4.5) and (3.5,3.5).
		tps.ForEach(delegate(Vector5 tp)
		{
			foreach (Dot v in this._dots)
			{
				Dot dot = DangerRange.GetDot(tp, v);
				string key = DangerRange.ToXY(dot);
				if (!dots.ContainsKey(key))
				{
					dots[key] = new List<Dot>();
				}
				dots[key].Add(dot);
			}
		});
		return dots;
	}

	private static string ToXY(Dot dot)
	{
		return string.Concat(new object[]
		{
			dot.x,
			"_",
			dot.y
		});
	}

	private static Dot GetDot(Vector5 tp, Dot v)
	{
		// The point is the tile position plus the corner offset, and sn and even are carried over
		// from the template Dot.
		float x = tp.x + v.x;
		float y = tp.y + v.y;
		return Dot.Init(x, y, tp, v.sn, v.even);
	}

	public override void Clean()
	{
		// All state is reset and every child object is destroyed, so GetDangerTile creates fresh
		// tiles on the next redraw.
		this._enableMapRange = false;
		this._ranges = null;
		this._unites.Clear();
		this._tileVos.Clear();
		this._dangerRange.Clear();
		base.gameObject.transform.DestroyChildren();
	}
}
