/*
 * Runs one play session. Enabling resets counters and starts reactive streams that spawn falling
 * objects, turn elapsed time into score and raise difficulty; they stop when the component is
 * disabled or Game.instance.isGame goes false, which Lose does. Spawned objects and effects are
 * parented to objectPath so OnDisable can clear them at once. Records live in Setting.Inst.ds, and
 * SetRecordPlace must run before ShowRecord and SetNameText, which read scorePlaceInRecord.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UniRx;
using System.Linq;
using UnityEngine.UI;
using VLib;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Advertisements;

public class GameMode : MonoBehaviour
{
	//singleton
	static GameMode inst;
	public static GameMode Inst {
		get {
			// FindObjectsOfTypeAll also finds inactive instances, so the lookup works before this
			// object is enabled; the result is cached.
			if (!inst) inst = Resources.FindObjectsOfTypeAll<GameMode> ().FirstOrDefault ();
			return inst;
		}
	}
	[Header("Объекты")]
	public Transform selectPosTrans;
	public Transform playerTrans;
	public List<Ship> shipList;
	public Ship ship;
	public ShipController shipController;
	public List<GameObject> spawnObjPreafbList;
	public Transform objectPath;
	public List<Image> shieldImages;
	public List<Sprite> shieldSprites;
	[Tooltip("0 stone 1 planet 2 expl 3 explPlayer 4 shield 5 spark 6 shieldDmg")]public List<GameObject> fxObjList;
	[Header("Настройки")]
	public int shieldCount;
	public float timerSpawnBonus;
	float timerSpawnBonusTemp;
	public float chanceSpawnObj=0.1f;
	[Header("Параметры")]
	public IntReactiveProperty score;
	public float timer;
	public float chanceSpawnObjUp;
	public float speedKUP;
	[Header("Бонусы")]
	public Image bonusImage;public List<Sprite> bonusSpriteList;
	[Header("Результат")]public GameObject loseObj;
	public int scorePlaceInRecord;public InputField nameInputField;public List<Text> finalNameTextList,finalScoreTextList;
	CompositeDisposable dis;void OnEnable(){dis=new CompositeDisposable();SetStart();rx();}
	void rx()
	{
		score.TakeUntilDisable (this).Subscribe (x=>{
			VTextValue.FindText("score").valueString.Value=(Game.isRus?"Результат: ":"Score: ")+x;
			if(x>Setting.Inst.ds.bestScore) Setting.Inst.ds.bestScore=x;
			VTextValue.FindText("best_score").valueString.Value=(Game.isRus?"Рекорд: ":"Highscore: ")+Setting.Inst.ds.bestScore;
		});
		Observable.Interval (TimeSpan.FromSeconds (0.5)).
		TakeUntilDisable (this).TakeWhile(_=>Game.instance.isGame.Value).Subscribe (_=>
		{
			// Every half second, when VLab.Rbool(chanceSpawnObjUp) is true, a prefab index is
			// drawn: 0 at 30%, 1 at 35%, 2 at 20%, 3 at 15%.
			if(VLab.Rbool(chanceSpawnObjUp))
			{
				float rand=UnityEngine.Random.value;
				int num=0;
				if(rand<0.3f) num=0;
				else if(rand<0.65f) num=1;
				else if(rand<0.85f) num=2;
				else if(rand<=1) num=3;

				// Index 3 is redrawn as 0 to 2 when three or more type-3 objects already exist.
				if(num==3) {
					var count=FindObjectsOfType<DownObject>().Count(x=>x.typeObj==3);
					if(count>=3) num=UnityEngine.Random.Range(0,3);
				}

				SpawnObj(num);
			}
		});
		timerSpawnBonusTemp=timerSpawnBonus;
		Observable.EveryUpdate ().
		TakeUntilDisable (this).TakeWhile(_=>Game.instance.isGame.Value).Subscribe (_=>
		{
			timer+=Time.deltaTime;
			// Score is whole seconds survived, e.g. 12.7 s gives 12.
			score.Value=(int)timer;

			timerSpawnBonus-=Time.deltaTime;
			// When the bonus timer runs out, prefab 4 spawns and difficulty grows: spawn chance
			// +0.01 up to 0.9 and speed factor +0.04 up to 3, reached after 50 bonuses.
			if (timerSpawnBonus<=0) {
				SpawnObj (4);
				timerSpawnBonus = timerSpawnBonusTemp;
				chanceSpawnObjUp=Mathf.Clamp(chanceSpawnObjUp+0.01f,0.01f,0.9f);
				speedKUP=Mathf.Clamp(speedKUP+0.04f,1,3);
			}
		});
	}
	public void SpawnObj(int num=-1)
	{
        GameObject obj =
				VLab.spawnObj(spawnObjPreafbList[(num>=0 ? num : UnityEngine.Random.Range(0, spawnObjPreafbList.Count))],
				 objectPath);

		obj.SetActive (true);var down=obj.GetComponent<DownObject>();down.Init();down.speedK=speedKUP;
	}//spawn obj
	public void SpawnFx(Vector3 pos,int num)
	{
		// Effect 5 follows the ship by being parented to it; effects 2 and 3 are doubled; each
		// effect is destroyed after 2 s.
		GameObject fx = VLab.spawnObj (fxObjList [num], num!=5 ? objectPath : shipController.transform, pos,Vector3.one*(num==2 || num==3 ?  2f : 1),false);
		Destroy (fx, 2);
	}
	void SetStart()
	{
		
		chanceSpawnObjUp = chanceSpawnObj;speedKUP=1;

		shipController.Inst (ship);
		timer = 0;
		Time.timeScale = 1f;
		loseObj.SetActive (false);
	}
	public void Lose()
	{
		Game.instance.isGame.Value = false;
		loseObj.SetActive (true);
		VUIAnimator.SetDefault ("lose");
		VUIAnimator.SetState ("lose",1);

		Setting.Inst.ds.qDistance += score.Value;
		SetRecordPlace ();
		ShowRecord ();
	}
	public void SetRecordPlace()
	{
		DataSave ds = Setting.Inst.ds;scorePlaceInRecord = ds.scoreItemList.Count;
		if (ds.scoreItemList.Count == 0) {
			ds.scoreItemList.Add (new DataSave.ScoreItem (ds.lastName, score.Value));
			scorePlaceInRecord = 0;
		}
		else{
			// Place is the first entry the new score strictly beats, or the old length if none.
			// E.g. scores 50,30,10 and score 40 give place 1; after adding, sorting and trimming
			// to three slots the table is 50,40,30.
			for(int i=0;i<ds.scoreItemList.Count;i++){if(score.Value>ds.scoreItemList[i].score){scorePlaceInRecord = i;break;};}



			ds.scoreItemList.Add (new DataSave.ScoreItem (ds.lastName, score.Value));
			ds.scoreItemList=ds.scoreItemList.OrderByDescending(x=>x.score).ToList();
			// One score is added per call, so dropping the last entry keeps the table at the
			// number of score texts.
			if(ds.scoreItemList.Count>finalScoreTextList.Count) ds.scoreItemList.RemoveAt(ds.scoreItemList.Count-1);
		}
	}
	public void ShowRecord(){
	
		DataSave ds = Setting.Inst.ds;

		//LAST NAME
		nameInputField.text = Setting.Inst.ds.lastName;

		for (int i = 0; i < finalNameTextList.Count; i++) {

			if (ds.scoreItemList.Count > i) {
				finalNameTextList [i].gameObject.SetActive (true);
				finalScoreTextList [i].gameObject.SetActive (true);

				finalNameTextList [i].text =ds.scoreItemList[i].namePlayer;finalScoreTextList [i].text = ds.scoreItemList[i].score.ToString();
				// Only the row at scorePlaceInRecord is highlighted; a place past the table
				// highlights none.
				finalNameTextList [i].color = i == scorePlaceInRecord ? new Color (0.375f, 0.0078125f, 0.13671875f) : Color.white;
				finalScoreTextList [i].color = i == scorePlaceInRecord ? new Color (0.375f, 0.0078125f, 0.13671875f) : Color.white;
			}
			else{
				finalNameTextList [i].gameObject.SetActive (false);
				finalScoreTextList [i].gameObject.SetActive (false);
			}
		}
	}
	public void SetNameText(){
		Setting.Inst.ds.lastName = nameInputField.text;
		// A score that fell off a full table has a place equal to the slot count, so only lastName
		// changes.
		if (scorePlaceInRecord < finalNameTextList.Count) {
			finalNameTextList [scorePlaceInRecord].text = nameInputField.text;
			Setting.Inst.ds.scoreItemList [scorePlaceInRecord].namePlayer = nameInputField.text;
		}
		Setting.Inst.SaveProgress ();
	}
	void OnDisable(){
		dis.Clear ();
		shipController.Close ();
		Time.timeScale = 1f;
		// rx counted timerSpawnBonus down during play, so it is restored for the next session.
		timerSpawnBonus = timerSpawnBonusTemp;
		VLab.destroyAllChild (objectPath);
		VSound.DestroyAllSounds ();
	}
}
