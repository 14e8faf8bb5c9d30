// Stand-in for the AdMob controller, an ad service: it shows no interstitial.
public class AdmobController
{
	public static AdmobController Instance = new AdmobController();

	public void SceneLoading() { }
}
