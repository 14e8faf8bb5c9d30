using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class VStateAnimator : MonoBehaviour
{
	public string nameAnimator;
	public List<Vector3> statePositions;

	Tweener tween;

	/// <summary>
	/// Puts every animator of that name, inactive ones too, at state from and moves it to state to.
	/// </summary>
	public static void PlayAnima(string nameAnimator, float duration, int from, int to, Ease ease)
	{
		foreach (var item in Resources.FindObjectsOfTypeAll<VStateAnimator>())
		{
			if (item.nameAnimator != nameAnimator) continue;

			if (item.tween != null) item.tween.Kill();

			item.transform.localPosition = item.statePositions[from];
			item.tween = item.transform.DOLocalMove(item.statePositions[to], duration).SetEase(ease);
		}
	}
}
