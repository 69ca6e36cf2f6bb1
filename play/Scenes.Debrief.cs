// The host's table: the debrief screens after a level.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The debrief after levels 1 to 5.</summary>
	static void LEVELDEBRIEF()
	{
		Host.Object("LEVELDEBRIEF", typeof(UIManagement), typeof(UILevelDebriefManager));
	}

	/// <summary>The campaign's final debrief after level 6.</summary>
	static void DEBRIEF()
	{
		Host.Object("DEBRIEF", typeof(UIManagement), typeof(UIDebriefManager));
	}
}
