using UnityEngine;

namespace VLib
{
	public static class VLab
	{
		/// <summary>
		/// Returns an active copy of prefab under parent, at the prefab's local position.
		/// </summary>
		public static GameObject spawnObj(GameObject prefab, Transform parent)
		{
			GameObject obj = Object.Instantiate(prefab, parent);
			obj.SetActive(true);
			return obj;
		}

		public static GameObject spawnObj(GameObject prefab, Transform parent, Vector3 pos, Vector3 scale, bool isLocal)
		{
			GameObject obj = spawnObj(prefab, parent);

			if (isLocal)
				obj.transform.localPosition = pos;
			else
				obj.transform.position = pos;

			obj.transform.localScale = scale;
			return obj;
		}

		public static bool Rbool(float chance)
		{
			return Random.value < chance;
		}

		/// <summary>
		/// One random size for all three axes.
		/// </summary>
		public static Vector3 RandomVector3(float min, float max)
		{
			float size = Random.Range(min, max);
			return new Vector3(size, size, size);
		}

		public static void destroyAllChild(Transform parent)
		{
			foreach (Transform child in parent)
			{
				Object.Destroy(child.gameObject);
			}
		}
	}
}
