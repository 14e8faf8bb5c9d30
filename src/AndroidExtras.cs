/*
 * Wraps the UnityAndroidExtras plugin singleton for UI use: Start initialises it, the public
 * methods forward toast and alert requests, and the two handlers only log which alert button was
 * pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidExtras : MonoBehaviour {
	void OnEnable(){
		// Handlers are attached on enable and removed on disable, so the static events never call
		// into a disabled component.
		UnityAndroidExtras.onAlertViewButtonClicked += onAlertButtonClicked;
		UnityAndroidExtras.onAlertViewNegativeButtonClicked += onAlertNegativeButtonClicked;
	}
	void OnDisable(){
		UnityAndroidExtras.onAlertViewButtonClicked -= onAlertButtonClicked;
		UnityAndroidExtras.onAlertViewNegativeButtonClicked -= onAlertNegativeButtonClicked;
	}

	// Use this for initialization
	void Start () {
		UnityAndroidExtras.instance.Init ();
	}
	
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void showToast(string text){
		UnityAndroidExtras.instance.makeToast (text, 1);
	}
	public void showAlertDialog(string alertText, string okText){
		UnityAndroidExtras.instance.alert (alertText, okText);
	}
	public void showAlertDialog(string alertText, string okText, string cancelText){
		UnityAndroidExtras.instance.alert (alertText, okText, cancelText);
	}
	public void onAlertButtonClicked(){
		Debug.Log ("positive clicked");
	}
	public void onAlertNegativeButtonClicked(){
		Debug.Log ("negative clicked");
	}
}
