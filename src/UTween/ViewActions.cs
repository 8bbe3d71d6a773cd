/*
 * Makes the standard enter and exit tweens for views, each lasting 0.3 seconds. Every call builds
 * a new action, so a caller can change its ease or values without affecting others.
 */
using UnityEngine;
using DG.Tweening;

namespace UTween
{
	public static class ViewActions
	{
		private static readonly float animationDuration = 0.3f;

		//view固定进出场动画
		public static ITweenAction BaseViewEnterAction() {
			// Scales from nothing to full size with OutBack overshoot; the exit action mirrors it
			// with InBack.
			var action = new ScaleAction (Vector3.zero, Vector3.one, animationDuration);
			action.ease = Ease.OutBack;
			return action;
		}

		public static ITweenAction BaseViewExitAction() {
			var action = new ScaleAction (Vector3.one, Vector3.zero, animationDuration);
			action.ease = Ease.InBack;
			return action;
		}

		public static ITweenAction MiddleViewEnterAction(Transform transform){
			// The transform must be a RectTransform, or the cast gives null and reading rect
			// throws. x and z are fixed at their values when this is called.
			Rect rect = (transform as RectTransform).rect;
			// The slide starts half the rect's height below local y 0; a 600-high rect starts at y
			// -300 and ends at 0.
			Vector3 from = new Vector3 (transform.localPosition.x, -rect.height / 2, transform.localPosition.z);
			Vector3 to = new Vector3 (transform.localPosition.x, 0, transform.localPosition.z);
			var action = new PositionAction (from, to, animationDuration);
			action.ease = Ease.OutBack;
			return action;
		}
		public static ITweenAction MiddleViewExitAction(Transform transform){
			Rect rect = (transform as RectTransform).rect;
			Vector3 from = new Vector3 (transform.localPosition.x, 0, transform.localPosition.z);
			Vector3 to = new Vector3 (transform.localPosition.x, -rect.height / 2, transform.localPosition.z);
			var action = new PositionAction (from, to, animationDuration);
			action.ease = Ease.InBack;
			return action;
		}
		public static ITweenAction FadeInAction(){
			// The fades set no ease, so they keep FadeAction's default.
			var action = new FadeAction (0, 1, animationDuration);
			return action;
		}
		public static ITweenAction FadeOutAction(){
			var action = new FadeAction (1, 0, animationDuration);
			return action;
		}

	}

}
