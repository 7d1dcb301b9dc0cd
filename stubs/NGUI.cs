// Stand-in for NGUI: a small working replacement of the widgets and helpers the scripts call.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100, height = 100;
	public float alpha = 1f;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UISprite : UIWidget { }

/// <summary>The typed text shows in the UILabel of the same object.</summary>
public class UIInput : MonoBehaviour
{
	public string text { get { return GetComponent<UILabel>().text; } set { GetComponent<UILabel>().text = value; } }
}

public class UIScrollBar : MonoBehaviour
{
	public float alpha = 1f;
}

public class UIDraggablePanel : MonoBehaviour
{
	public void ResetPosition() { transform.localPosition = new Vector3(); }
}

/// <summary>Places the active children one cell apart, top to bottom, in order.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;

	public void Reposition()
	{
		int i = 0;
		foreach (Transform t in transform)
			if (t.gameObject.activeSelf) t.localPosition = new Vector3(0, -cellHeight * i++, 0);
	}
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mSelected;

	public string value
	{
		get { return mSelected; }
		set
		{
			mSelected = value;
			current = this;
			foreach (var d in onChange) d.callback();
		}
	}
}

public class EventDelegate
{
	public delegate void Callback();
	internal Callback callback;

	public static void Add(List<EventDelegate> list, Callback callback) { list.Add(new EventDelegate { callback = callback }); }
}

/// <summary>currentLanguage takes only the name of one of the language assets.</summary>
public class Localization : MonoBehaviour
{
	public static Localization instance { get { return FindObjectOfType(typeof(Localization)) as Localization; } }
	public TextAsset[] languages;
	string mLanguage;

	public string currentLanguage
	{
		get { return mLanguage; }
		set { if (languages.Any(l => l != null && l.name == value)) mLanguage = value; }
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		return go;
	}

	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
}
