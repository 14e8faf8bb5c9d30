/*
 * Holds the saved progress: coins, quest counters, the record table and last name, ship colours
 * and lock states. Setting serializes it to PlayerPrefs as JSON and reads it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DataSave
{
	public int coin;

	[Header("Квесты")]
	public int qDistance;
	public int qDestroy;
	public int qBonus;
	public int qLose;

	[Header("Рекорды")]
	public int bestScore;
	public string lastName = "Player";
	public List<ScoreItem> scoreItemList = new List<ScoreItem>();

	[Header("Корабли")]
	// -1 leaves the fifth ship uncoloured until its quests are done.
	public List<int> colorShipList = new List<int> { 0, 0, 0, 0, -1 };
	/// <summary>
	/// Keyed by nameObject plus id, such as choose2; Setting.Init adds a locked entry for each
	/// nonzero cost without one.
	/// </summary>
	public List<LockItem> itemLockList = new List<LockItem>();

	[Serializable]
	public class ScoreItem
	{
		public string namePlayer;
		public int score;

		public ScoreItem(string namePlayer, int score)
		{
			this.namePlayer = namePlayer;
			this.score = score;
		}
	}

	[Serializable]
	public class LockItem
	{
		public string nameObjId;
		public bool isLock;

		public LockItem(string nameObjId, bool isLock)
		{
			this.nameObjId = nameObjId;
			this.isLock = isLock;
		}
	}
}
