using UnityEngine;

/// <summary>
/// Shared text styles: the border colour of labels and colour prefixes put before a label's text.
/// </summary>
public class Smile
{
	public static Color FONT_BORDER_COLOR = new Color(0, 0, 0, 1);
	public static string FONT_COLOR_MENU_TITLE = "[#FFFFFF]";
	public static string FONT_COLOR_RESULTS_YELLOW = "[#FFD800]";
}
