/*
 * Displays one in-game message as a label, with the message's colour, its upper-cased text and the
 * shared border colour.
 */
using UnityEngine;

public class IngameMessageGUI : MonoBehaviour
{
	#region members

	public SpriteText lbl_text;

	private IngameMessage _message;

	#endregion

	#region Init

	public void Init(IngameMessage message)
	{
		_message = message;

		InitLabels();
	}

	private void InitLabels()
	{
		lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_text.SetColor2(_message.Color);
		lbl_text.SetText(_message.Text.ToUpper());
	}

	#endregion
}
