/*
 * Looks up a UI string by key in a static table, giving the Russian entry when the system language
 * is Russian and the English one otherwise.
 */
using UnityEngine;

public class LanguageController {

	/// <summary>
	/// Linear search over translations; an unknown key is returned unchanged, so callers still get
	/// visible text.
	/// </summary>
	public static string GetString(string s){
		for (int i = 0; i < translations.Length; i++) {
			if (translations[i].code == s) {
				if (Application.systemLanguage == SystemLanguage.Russian) {
					return translations [i].val [0];
				} else {
					return translations [i].val [1];
				}
			}
		}
		return s;
	}
	public static Trans[] translations= new Trans[] { 
		new Trans("unity_failed",new string[]{"Не удалось загрузить видео. Проверьте соединение с интернетом","Failed to load the video. Check internet connection"}),
		new Trans("error",new string[]{"Ошибка","Error"}),
		new Trans("record_failed",new string[]{"Не удалось определить голос","Unable to determine the voice"}),
		new Trans("save_image",new string[]{"Изображение сохранено","Image saved"}),
		new Trans("video",new string[]{"Открыть новый элемент за просмотр рекламы?","Open new element for viewing ads?"}),
		new Trans("yes",new string[]{"Да","Yes"}),
		new Trans("saved",new string[]{"Сохранено","Saved"}),
		new Trans("iplay",new string[]{"Я узнал свой психологический возраст!","I found my psychological age!"}),
		new Trans("inapp",new string[]{"в приложении","in the app"}),
		new Trans("app_name",new string[]{"Название приложения на русском","App Name"}),
	};

	/// <summary>
	/// One table row: code is the lookup key, val holds Russian text at index 0 and English at
	/// index 1.
	/// </summary>
	public class Trans{
		public string code;
		public string[] val;
		public Trans(string code,string[] val){
			this.code=code;
			this.val=val;
		}
	}
}
