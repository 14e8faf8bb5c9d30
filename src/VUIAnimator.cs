/*
 * Slides UI panels between stored anchored positions; all panels sharing a nameAnimator move
 * together. SetState tweens to a state index and records it, SetDefault jumps to state 0 without a
 * tween; both stop that panel's running tween first so an older move cannot continue.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class VUIAnimator : MonoBehaviour
{
	public string nameAnimator;
	public List<Vector2> statePositions;
	public int state;

	Tweener tween;

	/// <summary>
	/// Moves every animator of that name, inactive ones too, to the state's anchored position in 0.3 s.
	/// </summary>
	public static void SetState(string nameAnimator, int state)
	{
		foreach (var item in Resources.FindObjectsOfTypeAll<VUIAnimator>())
		{
			if (item.nameAnimator != nameAnimator) continue;

			if (item.tween != null) item.tween.Kill();

			item.state = state;
			item.tween = ((RectTransform)item.transform).DOAnchorPos(item.statePositions[state], .3f);
		}
	}

	public static void SetDefault(string nameAnimator)
	{
		foreach (var item in Resources.FindObjectsOfTypeAll<VUIAnimator>())
		{
			if (item.nameAnimator != nameAnimator) continue;

			if (item.tween != null) item.tween.Kill();

			item.state = 0;
			((RectTransform)item.transform).anchoredPosition = item.statePositions[0];
		}
	}
}
