/*
 * Extension helpers that set a SpriteText's text or color through its fields.
 */
using UnityEngine;

public static class SpriteTextExtensions
{
	public static void SetText(this SpriteText st, string text)
	{
		st.Text = text;
	}

	public static void SetColor2(this SpriteText st, Color32 c)
	{
		st.color = c;
	}
}
