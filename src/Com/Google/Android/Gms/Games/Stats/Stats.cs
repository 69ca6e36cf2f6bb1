/*
 * Defines the player-stats API. loadPlayerStats takes a client and a bool and returns a pending
 * result whose type argument is Stats_LoadPlayerStatsResultObject. Stats_LoadPlayerStatsResult
 * adds the loaded PlayerStats on top of the Result status.
 */
namespace Com.Google.Android.Gms.Games.Stats {

public interface Stats_LoadPlayerStatsResult : global::Com.Google.Android.Gms.Common.Api.Result {
	Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();
}

public interface Stats {
	global::Com.Google.Android.Gms.Common.Api.PendingResult<Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject> loadPlayerStats(global::Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
}

}
