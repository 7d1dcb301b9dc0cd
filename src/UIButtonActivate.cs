using UnityEngine;

/// <summary>
/// Simple script that lets you activate or deactivate the specified game object on click.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	/// <summary>
	/// With no target set, a click does nothing. state chooses activation or deactivation.
	/// </summary>
	void OnClick () { if (target != null) NGUITools.SetActive(target, state); }
}
