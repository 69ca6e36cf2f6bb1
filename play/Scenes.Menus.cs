// The host's table, menus and screens: each scene's root object holds UIManagement (with its AudioSource)
// and the screen's manager; what the scene file sets that the code depends on is set here.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>A screen with UIManagement and its managers; only the main menus and FACTS hold the quit and continue panels.</summary>
	static GameObject Menu(string name, bool panels, params Type[] managers)
	{
		GameObject g = Host.Object(name, new[] { typeof(UIManagement) }.Concat(managers).ToArray());
		if (!panels)
		{
			g.GetComponent<UIManagement>().go_reallyquit = null;
			g.GetComponent<UIManagement>().go_continuesession = null;
		}
		return g;
	}

	static void MAINMENU() { Menu("MAINMENU", true, typeof(UIMainMenuManager)); }

	/// <summary>The main menu's reduced layout: no btn_pelnolia and no episode-2 texts.</summary>
	static void NEWPLAYER()
	{
		UIMainMenuManager m = Menu("NEWPLAYER", true, typeof(UIMainMenuManager)).GetComponent<UIMainMenuManager>();
		m.btn_pelnolia = null;
		m.episode2texts = null;
	}

	static void LEVELSELECT()
	{
		Host.Array(Menu("LEVELSELECT", false, typeof(UILevelSelectManager)).GetComponent<UILevelSelectManager>(), "btn_level", 6);
	}

	/// <summary>The briefing before the main battle: ten text slides (reports show from slides 5, 8 and 9), three reports.</summary>
	static void STORYMODE()
	{
		UIStorymodeManager m = Menu("STORYMODE", false, typeof(UIStorymodeManager)).GetComponent<UIStorymodeManager>();
		m.aslides = 10;
		Host.Array(m, "go_textslides", 10);
		Host.Array(m, "go_reports", 3);
		m.slidesduration = Enumerable.Repeat(4f, 10).ToArray();
	}

	static void UPGRADES() { Menu("UPGRADES", false, typeof(UIUpgradesManager)); }
	static void FACTS() { Menu("FACTS", true, typeof(UIFactsManager)); }
	static void EPISODE2() { Menu("EPISODE2", false, typeof(UIEpisode2Manager)); }
	static void BATTLEROYAL() { Menu("BATTLEROYAL", false, typeof(UIBattleRoyalManager)); }
	static void INTROSTORY() { Menu("INTROSTORY", false, typeof(UIIntroStoryManager)); }
	static void OUTRO() { Menu("OUTRO", false, typeof(UIOutroStoryManager)); }
	static void VICTORY() { Menu("VICTORY", false, typeof(UIGameOverManager)); }
	static void DEFEAT() { Menu("DEFEAT", false, typeof(UIGameOverManager)); }
	static void RATEAPP() { Menu("RATEAPP", false, typeof(UIRateAppManager)); }

	/// <summary>The interlude screen: sound toggles and the upgrade points text. No scene of the game loads it by name.</summary>
	static void INTERMEZZO() { Menu("INTERMEZZO", false, typeof(UIIntermezzoManagement)); }
	static void HOWTOPLAY() { Menu("HOWTOPLAY", false); }
	static void CONTROLS() { Menu("CONTROLS", false); }
	static void CREDITS() { Menu("CREDITS", false); }
	static void FEEDBACK() { Menu("FEEDBACK", false); }
	static void STORE() { Menu("STORE", false); }
	static void LOBBY() { Menu("LOBBY", false); }
	static void SAVEFILECORRUPT() { Menu("SAVEFILECORRUPT", false); }
}
