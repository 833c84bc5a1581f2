// Stand-in for the GUI kit (EZGUI-like sprites, labels, buttons and scroll lists); not the real kit.
// State holders only: nothing is drawn. A tap comes from the host or a test through UIButton.Tap().
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = new Color(1f, 1f, 1f, 1f);
	public Color borderColor = new Color(0f, 0f, 0f, 1f);
	public float maxWidth;
	public float maxHeight;

	public string Text
	{
		get { return text; }
		set { text = value ?? ""; }
	}
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, DRAG, RELEASE_OFF }

	public INPUT_EVENT evt;
	public object targetObj;
}

public class UIButton : MonoBehaviour
{
	public SpriteText spriteText;
	public string text = "";
	public bool controlIsEnabled = true;
	public System.Action OnPressInput;

	// Runtime-only state is kept outside the object's fields: the engine's Instantiate copies every field,
	// and a clone must not call the original's handlers.
	class Handlers { public EZInputDelegate input; }
	static readonly ConditionalWeakTable<UIButton, Handlers> handlers = new ConditionalWeakTable<UIButton, Handlers>();

	public string Text
	{
		get { return spriteText != null ? spriteText.Text : text; }
		set
		{
			text = value ?? "";
			if (spriteText != null)
				spriteText.Text = text;
		}
	}

	public bool IsReleaseEnabled
	{
		get { return controlIsEnabled && gameObject != null && gameObject.activeInHierarchy; }
	}

	public void AddInputDelegate(EZInputDelegate d)
	{
		handlers.GetOrCreateValue(this).input += d;
	}

	public void RemoveInputDelegate(EZInputDelegate d)
	{
		handlers.GetOrCreateValue(this).input -= d;
	}

	// Driver: one RELEASE event to each input delegate, as a finished tap on the button.
	public void Tap()
	{
		EZInputDelegate input = handlers.GetOrCreateValue(this).input;
		if (!IsReleaseEnabled || input == null)
			return;
		foreach (EZInputDelegate d in input.GetInvocationList())
		{
			POINTER_INFO ptr = new POINTER_INFO();
			ptr.evt = POINTER_INFO.INPUT_EVENT.RELEASE;
			ptr.targetObj = this;
			d(ref ptr);
		}
	}
}

public class PackedSprite : MonoBehaviour
{
	public float width;
	public float height;
	public Rect uvRect;

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void SetUVs(Rect uv)
	{
		uvRect = uv;
	}
}

public class UIListItemContainer : MonoBehaviour
{
}

public class UIScrollList : MonoBehaviour
{
	public Vector2 viewableArea;
	public int scrolledToItem = -1;

	// Kept outside the object's fields, like UIButton's handlers: a clone starts with an empty list.
	static readonly ConditionalWeakTable<UIScrollList, List<UIListItemContainer>> itemLists = new ConditionalWeakTable<UIScrollList, List<UIListItemContainer>>();

	List<UIListItemContainer> Items
	{
		get { return itemLists.GetValue(this, _ => new List<UIListItemContainer>()); }
	}

	public int Count
	{
		get { return Items.Count; }
	}

	public UIListItemContainer GetItem(int i)
	{
		List<UIListItemContainer> items = Items;
		return i >= 0 && i < items.Count ? items[i] : null;
	}

	public void AddItem(UIListItemContainer item)
	{
		if (item == null)
			return;
		Items.Add(item);
		item.transform.parent = transform;
	}

	public void ClearList(bool destroy)
	{
		List<UIListItemContainer> items = Items;
		if (destroy)
		{
			foreach (UIListItemContainer item in items)
			{
				if (item != null)
					Object.Destroy(item.gameObject);
			}
		}
		items.Clear();
		scrolledToItem = -1;
	}

	public void ScrollToItem(int index, float time)
	{
		scrolledToItem = index;
	}
}
