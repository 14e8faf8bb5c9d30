/*
 * Scales the EventSystem drag threshold with screen density: with baseTH 6 and basePPI 210, a 420
 * dpi screen gets 6*420/210 = 12 pixels.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    [RequireComponent(typeof(EventSystem))]
    [AddComponentMenu("UI/Extensions/DragCorrector")]
    public class DragCorrector : MonoBehaviour
    {
        public int dragTH;
        public int baseTH = 6;
        public int basePPI = 210;

		void Start()
		{
			dragTH = baseTH * (int)Screen.dpi / basePPI;
			EventSystem sys = GetComponent<EventSystem>();
			if (sys)
				sys.pixelDragThreshold = dragTH;
		}
	}
}
