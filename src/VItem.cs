/*
 * Indexes a UI object's own transform and all its children by name, keeping the RectTransform,
 * Image, Text and Button picked by the isTake flags. GetRect, GetImage, GetText and GetBtn read
 * from that index. The index is built in Awake, and any getter that finds it empty builds it
 * again. isActive follows enable and disable, and each change records lastUseTime unless
 * isNotDestroy is set. DestroyItem announces the item on the static destroyEvent before removing
 * it.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VItem : MonoBehaviour
{
	[Header("Настройки")]
	public string nameItem;
	public bool isTakeImage;
	public bool isTakeText;
	public bool isTakeRect = true;
	public bool isTakeBtn;
	[HideInInspector] public int numberTypeItem;//-1 если чистый предмет, 0..5 --цвет personajType   

	public bool isFixed; // Предмет зафиксирован, перетаскиваться не может
	public bool isUseScreenControl;//Задействовать контроль экрана
	public bool isNotDestroy;//Предмет не уничтожится

	[Header("Парметры")]
	public BoolReactiveProperty isActive; // Предмет активен
	public bool isEngaged;// Предмет задействован
	[HideInInspector] public float lastUseTime;

	[Header("Ресурсы")]
	public List<Res> res;

	public static Subject<VItem> destroyEvent = new Subject<VItem>();

	[System.Serializable]
	public class Res
	{
		public string nameObject;
		public RectTransform rect;
		public Image image;
		public Text txt;
		public Button btn;

		public Res(string nameObject, RectTransform rect, Image image, Text txt, Button btn)
		{
			this.nameObject = nameObject;
			this.rect = rect;
			this.image = image;
			this.txt = txt;
			this.btn = btn;
		}
	}


	void Awake()
	{
		TakeRes();

		// The flag is checked each time a value arrives. The property also emits its current value
		// on subscribe, so lastUseTime is first set during Awake.
		isActive.Where(b => !isNotDestroy).Subscribe(_ =>
		{
			lastUseTime = Time.time;
		}).AddTo(this);
	}

	public void TakeRes()
	{
		// Clearing first means a repeat call rebuilds the list instead of adding duplicates.
		res.Clear();

		//Взять переменные
		//Взять  все имения которые совпадают
		var transf = GetComponentsInChildren<Transform>(true);

		for (int i = 0; i < transf.Length; i++)
		{
			RectTransform rectA = null;
			Image imageA = null;
			Text txtA = null;
			Button btnA = null;


			if (isTakeRect)
			{
				rectA = transf[i].GetComponent<RectTransform>();
			}

			if (isTakeImage)
			{
				imageA = transf[i].GetComponent<Image>();
			}

			if (isTakeText)
			{
				txtA = transf[i].GetComponent<Text>();
			}

			if (isTakeBtn)
			{
				btnA = transf[i].GetComponent<Button>();
			}

			// With every flag off nothing is added, so res stays empty and every getter call
			// rebuilds it again.
			if (isTakeRect || isTakeImage || isTakeText || isTakeBtn)
			{
				// The root is stored under "self", the getters' default key, and children keep
				// their GameObject names.
				res.Add(new Res(transf[i].gameObject == gameObject ? "self" : transf[i].name, rectA, imageA, txtA, btnA));
			}

		}
	}

	private void OnEnable()
	{
		isActive.Value = true;
	}

	private void OnDisable()
	{
		isActive.Value = false;
	}

	public void DestroyItem()
	{
		destroyEvent.OnNext(this);
		// Destroys this component only; the GameObject and its children stay in place.
		Destroy(this);
	}

	//Сами переменные. Деление только для читаемости кода  
	public RectTransform GetRect(string nameObject = "self")
	{
		if (res.Count == 0)
			TakeRes();

		// When several entries share a name, the first in hierarchy order wins, with the root
		// first.
		var fElem = res.FirstOrDefault(x => x.nameObject == nameObject);

		// A missing object or a missing component is logged and returns null rather than throwing,
		// so callers must check the result.
		if (fElem == null)
		{
			Debug.Log("Не найден объект <color=#ff4444><b>" + nameObject + "</b></color>");
			return null;
		}
		else
		{
			if (fElem.rect == null)
			{
				Debug.Log("Не найден <color=#ffff44>RectTransform</color> у объекта <color=#ff4444><b>" + nameObject + "</b></color>");
				return null;
			}
			else
			{
				return fElem.rect;
			}
		}
	}

	public Image GetImage(string nameObject = "self")
	{
		if (res.Count == 0)
			TakeRes();

		var fElem = res.FirstOrDefault(x => x.nameObject == nameObject);

		if (fElem == null)
		{
			Debug.Log("Не найден объект <color=#ff4444><b>" + nameObject + "</b></color>");
			return null;
		}
		else
		{
			if (fElem.image == null)
			{
				Debug.Log("Не найден <color=#ffff44>Image</color> у объекта <color=#ff4444><b>" + nameObject + "</b></color>");
				return null;
			}
			else
			{
				return fElem.image;
			}
		}
	}

	public Text GetText(string nameObject = "self")
	{
		if (res.Count == 0)
			TakeRes();

		var fElem = res.FirstOrDefault(x => x.nameObject == nameObject);

		if (fElem == null)
		{
			Debug.Log("Не найден объект <color=#ff4444><b>" + nameObject + "</b></color>");
			return null;
		}
		else
		{
			if (fElem.txt == null)
			{
				Debug.Log("Не найден <color=#ffff44>Text</color> у объекта <color=#ff4444><b>" + nameObject + "</b></color>");
				return null;
			}
			else
			{
				return fElem.txt;
			}
		}
	}

	public Button GetBtn(string nameObject = "self")
	{
		if (res.Count == 0)
			TakeRes();

		var fElem = res.FirstOrDefault(x => x.nameObject == nameObject);

		if (fElem == null)
		{
			Debug.Log("Не найден объект <color=#ff4444><b>" + nameObject + "</b></color>");
			return null;
		}
		else
		{
			if (fElem.btn == null)
			{
				Debug.Log("Не найден <color=#ffff44>Button</color> у объекта <color=#ff4444><b>" + nameObject + "</b></color>");
				return null;
			}
			else
			{
				return fElem.btn;
			}
		}
	}
}
