using UnityEngine;

/// <summary>
/// This script should be placed right next to the UIPopupList component.
/// It will fill in the list of languages, setting their display names as the list entries.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	/// <summary>
	/// Replaces the popup entries with the language asset names, skipping null assets. The change
	/// handler is added even when no languages exist.
	/// </summary>
	void Start ()
	{
		mList = GetComponent<UIPopupList>();

		if (Localization.instance != null && Localization.instance.languages != null && Localization.instance.languages.Length > 0)
		{
			mList.items.Clear();

			for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
			{
				TextAsset asset = Localization.instance.languages[i];
				if (asset != null) mList.items.Add(asset.name);
			}
			mList.value = Localization.instance.currentLanguage;
		}

		EventDelegate.Add(mList.onChange, OnChange);
	}

	void OnChange ()
	{
		// Without a Localization instance, picking an entry changes nothing.
		if (Localization.instance != null) Localization.instance.currentLanguage = UIPopupList.current.value;
	}
}
