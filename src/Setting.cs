using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public class Setting
{
	//singleton
	static Setting inst;
	public static Setting Inst
	{
		get
		{
			if (inst == null) inst = new Setting();
			return inst;
		}
	}

	const string SAVE_KEY = "DataSave";

	public DataSave ds;
	public IntReactiveProperty COIN = new IntReactiveProperty();

	public GameBase gb = new GameBase();
	public DataBase db = new DataBase();
	public AccountBase ab = new AccountBase();

	/// <summary>
	/// Loads the save, or starts a new one, and gives every item with a cost a locked entry unless it has one.
	/// </summary>
	public void Init()
	{
		string json = PlayerPrefs.GetString(SAVE_KEY, "");
		ds = json == "" ? new DataSave() : JsonUtility.FromJson<DataSave>(json);

		COIN.Value = ds.coin;

		foreach (var item in db.costList.Where(x => x.Value != 0))
		{
			if (!ds.itemLockList.Any(x => x.nameObjId == item.Key))
			{
				ds.itemLockList.Add(new DataSave.LockItem(item.Key, true));
			}
		}
	}

	public void SaveProgress()
	{
		ds.coin = COIN.Value;
		PlayerPrefs.SetString(SAVE_KEY, JsonUtility.ToJson(ds));
	}

	/// <summary>
	/// 0 open, -1 locked behind an ad, above 0 locked behind that many coins; an item not listed is open.
	/// </summary>
	public int GetCostValue(string nameObject, int id)
	{
		int cost;
		return db.costList.TryGetValue(nameObject + id, out cost) ? cost : 0;
	}

	public bool GetSaveLockValue(string nameObjId)
	{
		return ds.itemLockList.Any(x => x.nameObjId == nameObjId && x.isLock);
	}

	public void OnLockSaveItem(string nameObjId, bool isLock)
	{
		DataSave.LockItem item = ds.itemLockList.FirstOrDefault(x => x.nameObjId == nameObjId);

		if (item == null)
			ds.itemLockList.Add(new DataSave.LockItem(nameObjId, isLock));
		else
			item.isLock = isLock;

		SaveProgress();
	}

	public void OnLockAllItem()
	{
		foreach (var item in ds.itemLockList)
		{
			item.isLock = false;
		}

		SaveProgress();
	}

	public class GameBase
	{
		public int choose;
	}

	public class DataBase
	{
		public int coinForAds = 50;

		// The fifth ship is open here: its quests lock it.
		public Dictionary<string, int> costList = new Dictionary<string, int>
		{
			{ "choose0", 0 },
			{ "choose1", -1 },
			{ "choose2", 100 },
			{ "choose3", 200 },
			{ "choose4", 0 },
		};

		public Sprite GetSprite(string nameSprite, int index)
		{
			return Resources.Load<Sprite>(nameSprite + "_" + index);
		}
	}

	public class AccountBase
	{
		public Accounts accounts = new Accounts();

		public Accounts GetAccounts()
		{
			return accounts;
		}
	}

	/// <summary>
	/// The store accounts: [1] the publisher name, [4] the privacy policy address.
	/// </summary>
	public class Accounts
	{
		public List<string> value = new List<string> { "", "Publisher", "", "", "https://example.com/privacy" };
	}
}
