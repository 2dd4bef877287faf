using System;
using System.IO;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

public class SpeedUnleash : Script
{
	private string scriptDisplayName = "SpeedUnleash";
	private string scriptCommandLine = "SpeedUnleash";
	private string sGUI = "xxxxxxxxxx";
	private string modFilesFolder = "";
	private static Random TRandom;


	public TMenu mMenu;
	private CustomIniFile iniFileScripts;
	private DateTime timerCheckMenu = DateAndTime.Now;
	private Keys hkShowMenu = Keys.N;
	private Keys hkShowMenuKeyTwo = Keys.LControlKey;


	// Mod-specific commands
	private CustomIniFile iniFile;

	short intervalValue = 10;
	bool bLoadingMod = true;
	DateTime timerWaitLoadMod;
	short timeCounter = 0;
	Vehicle previousVeh = null;
	double speedLimit = 2000;
	double speedInc = 1;


	// Check if we need to close/open mod menu
	private void checkMenu() {
		// show menu if signal was received
		if (DateAndTime.Now.Subtract(timerCheckMenu).TotalMilliseconds > 1000) {
			timerCheckMenu = DateAndTime.Now;
			if (Operators.CompareString(iniFileScripts.settingsGetString("menu", "display", "", true), THelper.getScriptname(),
			false) == 0) {
				// Cleared before showing so the request is handled only once.
				iniFileScripts.WriteINI("menu", "display", "");
				mMenu.closeMenu();
				mMenu.showMenu();
			}
		}
	}




	// The keyDown / Tick events must be specifically described in the constructor
	public SpeedUnleash()
	{
		KeyDown += keyDown;
		KeyUp += keyUp;
		Tick += general_tick;

		// timeCounter adds intervalValue each tick, so both must stay the same value.
		Interval = intervalValue;

		bLoadingMod = true;
		timerWaitLoadMod = DateAndTime.Now;
	}

	// Load mod files (ini files)
	private bool loadMod() {
		if (bLoadingMod) {
			// Nothing loads until 200 ms after construction; until then every tick exits early.
			if (DateAndTime.Now.Subtract(timerWaitLoadMod).TotalMilliseconds < 200)
				return false;

			// Cleared first, so loading runs at most once even if a later step throws.
			bLoadingMod = false;

			//Load files
			iniFileScripts = new CustomIniFile(".\\scripts\\NIBScripts.ini");
			hkShowMenu = iniFileScripts.settingsGetKey("hkShowMenu", "hotkeys", hkShowMenu, true);
			hkShowMenuKeyTwo = iniFileScripts.settingsGetKey("hkShowMenuKeyTwo", "hotkeys", hkShowMenuKeyTwo, true);

			//write signal that menu has been loaded
			StreamWriter tempWriter2 = new StreamWriter(".\\Scripts\\" + THelper.getScriptname() + ".nibmod");
			tempWriter2.Write(this.scriptDisplayName);
			tempWriter2.Close();
			tempWriter2.Dispose();


			// Load ini
			iniFile = new CustomIniFile("");


			// Write if the ini doesn't exist (NOTE: you can also read settings if necessary)
			iniFile.settingsGetString("help", "hotkeys", "http://modder.example/2014/04/how-to-customize-keyboard-controls.html", true);


			//Some menu parameters
			mMenu = new TMenu(scriptDisplayName);
			mMenu.addItem("close", "Close", "", -1);
			// The ini value can only lower the limit: 3000 gives 2000, 150 gives 150.
			speedLimit = Math.Min(speedLimit, iniFile.settingsGetDouble("speedLimit", "general", speedLimit, true));
		}
		return true;
	}


	// Actions when any key is down (press)
	private void keyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
		// Check that hotkeys are pressed: GUI
		// [scriptsKeys.ini] hkShowMenu
		bool tempShowmenulogic;
		// Keys pressed before loadMod has made the menu are ignored.
		if (mMenu == null)
			return;
		if ((e.KeyCode == hkShowMenu)) {
			// With no second key set, the first key alone counts as the hotkey.
			tempShowmenulogic = hkShowMenuKeyTwo == Keys.None || THelper._iskeyPressed(hkShowMenuKeyTwo);

			if (tempShowmenulogic == true) {
				mMenu.closeMenu();
			}
		}

		if (mMenu.userInputInProgress()) {
			return;
		}

		if (mMenu.keyDown(e.KeyCode) == TMenu.menuResult.selectItem) {
			if (Operators.CompareString(mMenu.selectedItem().name, "close", false) == 0) {
				mMenu.closeMenu();
				return;
			}
		}


	}

	// Actions when any key is up (release)
	private void keyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
	}

	// Actions on "Tick" event (every "Interval" milliseconds)
	private void general_tick(System.Object sender, System.EventArgs e) {
		// Use this to make sure the mod is completely loaded before performing any in-game/ini changes
		if (!loadMod())
			return;
		checkMenu();
		mMenu.drawMenu();

		// Counts 10, 20, … 1010, then resets to 0.
		timeCounter = (short)unchecked(timeCounter + intervalValue);
		if (timeCounter > 1000)
			timeCounter = 0;

		try {
			Vehicle veh = Game.Player.Character.CurrentVehicle;

			// The limit is applied only when the vehicle changes, including when the player leaves
			// a vehicle; any failure is swallowed so the tick keeps running.
			if (veh != previousVeh) {
				previousVeh = veh;
				Function.Call(Hash.SET_ENTITY_MAX_SPEED, veh, speedLimit);
			}
		}
		catch (Exception ex) {
			ProjectData.SetProjectError(ex);
			ProjectData.ClearProjectError();
		}



	}
}
