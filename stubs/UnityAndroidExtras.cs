// Stand-in for the Android plugin: prints the toasts and alerts the phone would show; the phone's side raises the button callbacks.
using System;

public class UnityAndroidExtras
{
	public static UnityAndroidExtras instance = new UnityAndroidExtras();
	public static Action onAlertViewButtonClicked, onAlertViewNegativeButtonClicked;

	public void Init() { }

	public void makeToast(string text, int duration) => Console.WriteLine("toast: " + text);

	public void alert(string text, string okText, string cancelText = null) =>
		Console.WriteLine("alert: " + text + " [" + okText + "]" + (cancelText == null ? "" : " [" + cancelText + "]"));
}
