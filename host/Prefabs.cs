// Builds the placeholder prefabs that the scenes' inspector fields point at.
using System;
using System.Reflection;
using UnityEngine;

public static class Prefabs
{
	/// <summary>
	/// Fill matches a field's declared type exactly against this list, so a field declared as a
	/// subclass or a base type of these gets nothing.
	/// </summary>
	static readonly Type[] filled = { typeof(SpriteText), typeof(UIButton), typeof(PackedSprite), typeof(UIScrollList), typeof(GameObject) };

	// An asset GameObject with T; its null inspector fields of GUI kit types get a child of that type.
	public static T Make<T>(string name) where T : Component
	{
		using (Engine.AssetScope()) {
			GameObject go = new GameObject(name);
			T component = go.AddComponent<T>();
			Fill(component);
			return component;
		}
	}

	/// <summary>
	/// Only public instance fields that are null are filled, and each child is named after its
	/// field: an empty field btn_buy gets a child called "btn_buy".
	/// </summary>
	public static void Fill(Component component)
	{
		foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			if (Array.IndexOf(filled, field.FieldType) < 0 || (field.GetValue(component) as UnityEngine.Object) != null) {
				continue;
			}
			field.SetValue(component, Child(component.transform, field.Name, field.FieldType));
		}
	}

	/// <summary>
	/// A GameObject request returns the bare child; a UIButton also gets a "label" SpriteText child
	/// as its spriteText, which GameHost.ScreenText prints as the button's caption.
	/// </summary>
	public static object Child(Transform parent, string name, Type type)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		if (type == typeof(GameObject)) {
			return go;
		}
		Component component = AddComponent(go, type);
		UIButton button = component as UIButton;
		if (button != null) {
			button.spriteText = Child(go.transform, "label", typeof(SpriteText)) as SpriteText;
		}
		return component;
	}

	static Component AddComponent(GameObject go, Type type)
	{
		// The type is known only at run time, so the generic AddComponent is closed over it by
		// reflection.
		MethodInfo add = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type);
		return (Component)add.Invoke(go, null);
	}

	/// <summary>
	/// A clip registered here can later be loaded by the same name with Resources.Load.
	/// </summary>
	public static AudioClip Clip(string name, float length)
	{
		AudioClip clip = new AudioClip(name, length);
		Engine.RegisterAsset(clip);
		return clip;
	}
}
