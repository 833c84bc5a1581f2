using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A GUI layer registers itself while its scene lives; CGame clears the list before a scene change.
/// </summary>
public class GUILayer : MonoBehaviour
{
	public static List<GUILayer> layers = new List<GUILayer>();

	public Camera layerCamera;

	protected virtual void Awake()
	{
		layers.Add(this);
	}

	protected T Open<T>(T prefab) where T : Component
	{
		T gui = Instantiate(prefab) as T;
		gui.transform.parent = transform;
		gui.transform.localPosition = new Vector3(0, 0, 0);
		OnOpen(gui.GetComponent<GUIPopup>());
		return gui;
	}

	protected virtual void OnOpen(GUIPopup popup)
	{
	}
}
