using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GTA.Native;

/// <summary>
/// A small on-screen menu: a title and a list of items drawn with the game's natives in screen
/// fractions (0 to 1). Up and Down move the selection, Enter chooses the selected item.
/// </summary>
public class TMenu
{
	public enum menuResult { none, selectItem }

	public class TMenuItem
	{
		public string name;
		public string text;
		public string sValue;
		public int iValue;
	}

	private string title;
	private List<TMenuItem> items = new List<TMenuItem>();
	private int selected = 0;
	private bool bShown = false;

	public TMenu(string sTitle)
	{
		title = sTitle;
	}

	public void addItem(string name, string text, string sValue, int iValue)
	{
		items.Add(new TMenuItem { name = name, text = text, sValue = sValue, iValue = iValue });
	}

	public void showMenu()
	{
		bShown = true;
	}

	public void closeMenu()
	{
		bShown = false;
	}

	public TMenuItem selectedItem()
	{
		return items[selected];
	}

	/// <summary>
	/// True while the game's on-screen keyboard is open: UPDATE_ONSCREEN_KEYBOARD answers 0 while
	/// the user is still typing.
	/// </summary>
	public bool userInputInProgress()
	{
		return Function.Call<int>(Hash.UPDATE_ONSCREEN_KEYBOARD) == 0;
	}

	/// <summary>
	/// Up and Down wrap around the ends of the list; Enter answers selectItem. A closed menu
	/// answers none to any key.
	/// </summary>
	public menuResult keyDown(Keys key)
	{
		if (!bShown || items.Count == 0)
			return menuResult.none;
		if (key == Keys.Enter)
			return menuResult.selectItem;
		if (key == Keys.Up)
			selected = (selected + items.Count - 1) % items.Count;
		else if (key == Keys.Down)
			selected = (selected + 1) % items.Count;
		return menuResult.none;
	}

	/// <summary>
	/// Draws the title and the items while the menu is shown; call it every frame. The selected
	/// item is drawn dark on a light bar.
	/// </summary>
	public void drawMenu()
	{
		if (!bShown)
			return;
		drawRect(0.15, 0.1, 0.2, 0.05, Color.FromArgb(220, 0, 0, 0));
		drawText(title, 0.15, 0.08, Color.White, true, true, 0.6, 1);
		for (int i = 0; i < items.Count; i++) {
			double y = 0.1425 + i * 0.035;
			bool bSelected = i == selected;
			drawRect(0.15, y, 0.2, 0.035, bSelected ? Color.FromArgb(220, 255, 255, 255) : Color.FromArgb(180, 0, 0, 0));
			drawText(items[i].text, 0.06, y - 0.0125, bSelected ? Color.Black : Color.White, false, false, 0.35, 0);
		}
	}

	/// <summary>
	/// x and y are the centre of the rectangle.
	/// </summary>
	public static void drawRect(double x, double y, double width, double height, Color colour)
	{
		Function.Call(Hash.DRAW_RECT, x, y, width, height, (int)colour.R, (int)colour.G, (int)colour.B, (int)colour.A);
	}

	/// <summary>
	/// x and y are the text's top left, or its top centre with bCentre.
	/// </summary>
	public static void drawText(string text, double x, double y, Color colour, bool bCentre, bool bOutline, double scale, int font)
	{
		Function.Call(Hash.SET_TEXT_FONT, font);
		Function.Call(Hash.SET_TEXT_SCALE, scale, scale);
		Function.Call(Hash.SET_TEXT_COLOUR, (int)colour.R, (int)colour.G, (int)colour.B, (int)colour.A);
		Function.Call(Hash.SET_TEXT_CENTRE, bCentre);
		if (bOutline)
			Function.Call(Hash.SET_TEXT_OUTLINE);
		Function.Call(Hash._SET_TEXT_ENTRY, "STRING");
		Function.Call(Hash._ADD_TEXT_COMPONENT_STRING, text);
		Function.Call(Hash._DRAW_TEXT, x, y);
	}
}
