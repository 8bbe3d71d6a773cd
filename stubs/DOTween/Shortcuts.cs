// Stand-in of DOTween's shortcut methods (DG.Tweening.ShortcutExtensions and the UI ones), not its
// code: each makes a tween whose target is the component it is called on (so DOKill and
// DOTween.Kill find it) and that sets the component's property as the engine stand-in holds it.
// DOPath moves through the current position and the waypoints at an even speed, straight (Linear)
// or on a Catmull-Rom curve, and reports each waypoint reached; PathMode only matters for a look-at,
// which the game does not set.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D }

    public static class ShortcutExtensions
    {
        static Tweener Vector(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            new ValueTweener<Vector3>(target, get, set, end, duration, Easing.Lerp, (a, b) => a + b);

        // With snapping, the value goes in whole numbers.
        static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration, bool snapping = false) =>
            new ValueTweener<float>(target, get, set, end, duration, snapping ? (a, b, p) => (float)Math.Round(Easing.Lerp(a, b, p)) : Easing.Lerp, (a, b) => a + b);

        public static int DOKill(this Component target, bool complete = false) => DOTween.KillWhere(t => ReferenceEquals(t.target, target), complete);

        // ---- Transform ----
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            Float(target, () => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);

        /// <summary>
        /// DOTween's DOPath also takes an optional resolution (10 by default, as Resolution below)
        /// and a gizmo color. Here the resolution is always 10.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D) =>
            new PathTweener(target, path, duration, pathType);

        // ---- RectTransform ----
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            Float(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration, snapping);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            Float(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration, snapping);

        // ---- UI ----
        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Float(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        public static Tweener DOValue(this Slider target, float endValue, float duration) =>
            Float(target, () => target.value, v => target.value = v, endValue, duration);

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration) =>
            Float(target, () => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration);

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration) =>
            Float(target, () => target.horizontalNormalizedPosition, v => target.horizontalNormalizedPosition = v, endValue, duration);

        // Types the end text over the start text, character by character; rich-text tags are
        // written whole and take no time.
        public static Tweener DOText(this Text target, string endValue, float duration) =>
            new ValueTweener<string>(target, () => target.text, s => target.text = s, endValue ?? "", duration, TypeText, (a, b) => a + b);

        static string TypeText(string start, string end, float p)
        {
            int visible = end.Length - CountTags(end), shown = (int)Math.Round(visible * Mathf.Clamp01(p)), n = 0;
            var sb = new StringBuilder();
            for (int i = 0; i < end.Length; i++)
            {
                int close = end[i] == '<' ? end.IndexOf('>', i) : -1;
                if (close > 0) { sb.Append(end, i, close - i + 1); i = close; continue; }
                if (n++ == shown) break;
                sb.Append(end[i]);
            }
            return start.Length > sb.Length ? sb + start.Substring(sb.Length) : sb.ToString();
        }

        static int CountTags(string s)
        {
            int count = 0;
            for (int i = 0; i < s.Length; i++)
            {
                int close = s[i] == '<' ? s.IndexOf('>', i) : -1;
                if (close > 0) { count += close - i + 1; i = close; }
            }
            return count;
        }
    }

    // A move through the target's position at the start and the waypoints (world positions).
    internal sealed class PathTweener : Tweener
    {
        const int Resolution = 10;
        readonly Transform _target;
        readonly Vector3[] _waypoints;
        readonly PathType _type;
        readonly List<(Vector3 point, float distance, int waypoint)> _line = new List<(Vector3, float, int)>();
        int _reached = -1;

        internal PathTweener(Transform target, Vector3[] waypoints, float duration, PathType type)
        {
            this.target = _target = target;
            _waypoints = waypoints ?? new Vector3[0];
            _type = type;
            this.duration = duration;
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            if (_line.Count > 0) return;
            var start = _target.position;
            var p = new[] { start }.Concat(_waypoints.Select(w => relative ? start + w : w)).ToArray();
            _line.Add((p[0], 0f, 0));
            for (int i = 0; i + 1 < p.Length; i++)
            {
                int steps = _type == PathType.CatmullRom ? Resolution : 1;
                for (int s = 1; s <= steps; s++)
                {
                    var point = _type == PathType.CatmullRom
                        ? CatmullRom(p[Math.Max(0, i - 1)], p[i], p[i + 1], p[Math.Min(p.Length - 1, i + 2)], s / (float)steps)
                        : p[i + 1];
                    _line.Add((point, _line[_line.Count - 1].distance + Vector3.Distance(_line[_line.Count - 1].point, point), s == steps ? i + 1 : i));
                }
            }
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        internal override void Apply(float inLoop, int loop)
        {
            if (TargetGone) return;
            float length = _line[_line.Count - 1].distance, d = length * Progress(inLoop, loop);
            int i = 1;
            while (i < _line.Count - 1 && _line[i].distance < d) i++;
            var (a, b) = (_line[Math.Max(0, i - 1)], _line[Math.Min(i, _line.Count - 1)]);
            float span = b.distance - a.distance;
            _target.position = span > 0f ? Easing.Lerp(a.point, b.point, (d - a.distance) / span) : b.point;
            int reached = _line.Where(x => x.distance <= d + 1e-5f).Max(x => x.waypoint);
            if (reached == _reached) return;
            _reached = reached;
            if (onWaypointChange != null)
                try { onWaypointChange(reached); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
