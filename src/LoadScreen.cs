/*
 * Shows a loading panel that loads the scene at indexScene asynchronously and fills a progress
 * image as it loads.
 */
using UnityEngine;
using System.Linq;
using System;
using VLib;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;

public class LoadScreen : MonoBehaviour
{ 
	//объекты
	public bool isScene;public int indexScene=1;public Image loadProgressImage; 
	AsyncOperation asyncLoadScene;
	public static void Load()
	{
		// FindObjectsOfTypeAll finds the panel while inactive; enabling it starts the load in
		// OnEnable.
		LoadScreen ls=Resources.FindObjectsOfTypeAll<LoadScreen>().FirstOrDefault(x=>x.isScene);
		if (ls!=null) ls.gameObject.SetActive(true);
	}
	void OnEnable()//при открытии панели
	{
		asyncLoadScene = SceneManager.LoadSceneAsync(indexScene);VSound.DestroyAllSounds();
		asyncLoadScene.ObserveEveryValueChanged (x=>x.progress).TakeUntilDisable (gameObject).Subscribe(x=>
		{
			// fillAmount takes the load progress directly, from 0 to 1.
			loadProgressImage.fillAmount=x;
		});
		asyncLoadScene.ObserveEveryValueChanged (x=>x.isDone).TakeUntilDisable (gameObject).Where(b=>b).Subscribe(_=>
		{
			asyncLoadScene.allowSceneActivation = true;
		});
	}//on enable
}
