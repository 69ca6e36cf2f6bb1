/// <summary>
/// Holds the game's string constants in one static class, named by prefix: achievement_ entries,
/// event_ entries and two leaderboard_ entries, most of them in a normal form and a die-hard form.
/// Each is a const, so the compiler copies its value into every place that uses it, and changing
/// one means rebuilding those callers. Declaration order carries no meaning, so a family such as
/// the level events has to be found by name, not by position.
/// </summary>
public static class GPC {
	/// <summary>
	/// Timed-kill achievements exist for 3 and 5 kills under a minute, each with an _on_die_hard
	/// twin, four constants in all. No constant exists for any other count, such as 4.
	/// </summary>
	public const string achievement_5_kills_under_a_minute = "<achievement_5_kills_under_a_minute>";
	/// <summary>
	/// Level outcome events use the shorter _die_hard suffix, not _on_die_hard. Started, won and
	/// lost each exist for levels 1 to 6 in both modes, 36 constants scattered through the class.
	/// For level 3 in die-hard mode the started name is event_started_level_3_die_hard, not
	/// event_started_level_3_on_die_hard.
	/// </summary>
	public const string event_lost_level_6_die_hard = "<event_lost_level_6_die_hard>";
	public const string event_started_level_1 = "<event_started_level_1>";
	public const string event_started_level_2 = "<event_started_level_2>";
	public const string event_started_level_3 = "<event_started_level_3>";
	public const string event_started_level_4 = "<event_started_level_4>";
	/// <summary>
	/// Hindenburg kill events count up from the unnumbered event_killed_hindenburg through 2, 3, 4,
	/// 5 and 6, in both modes, twelve in all. The matching achievements are coarser:
	/// hindenburg_down, 3_hindenburgs_down and all_hindenburgs_down, each with a die-hard twin.
	/// </summary>
	public const string event_killed_4_hindenburg_on_die_hard = "<event_killed_4_hindenburg_on_die_hard>";
	public const string event_started_level_6 = "<event_started_level_6>";
	/// <summary>
	/// Ad lifecycle events come in five stages: loaded, opened, closed, appclosed and failedtoload.
	/// Each stage has a plain form and a form with a _chartboost suffix. Unlike most entries here,
	/// these ten have no die-hard forms.
	/// </summary>
	public const string event_ad_appclosed = "<event_ad_appclosed>";
	public const string event_ad_appclosed_chartboost = "<event_ad_appclosed_chartboost>";
	/// <summary>
	/// Many achievements share their stem with an event, for example achievement_rocketeer and
	/// event_rocketeer, and likewise rocketman, sniper, elite_sniper, pro_gunner, top_ace,
	/// maverick, brittains_wall, city_heroes and fully_loaded. The class itself does not link any
	/// pair.
	/// </summary>
	public const string achievement_rocketeer = "<achievement_rocketeer>";
	/// <summary>
	/// The multikill and extreme_multikill achievements have no event_ counterpart in this class.
	/// </summary>
	public const string achievement_multikill = "<achievement_multikill>";
	public const string event_fully_loaded_on_die_hard = "<event_fully_loaded_on_die_hard>";
	/// <summary>
	/// Promotion achievements cover six ranks, each with an _on_die_hard twin: pilot officer,
	/// flying officer, flight lieutenant, squadron leader, wing commander and group captain.
	/// Nothing in this class orders them.
	/// </summary>
	public const string achievement_promoted_to_squadron_leader = "<achievement_promoted_to_squadron_leader>";
	public const string event_city_heroes = "<event_city_heroes>";
	/// <summary>
	/// Enemy kill-count events step by 5 up to 20 and then by 10 up to 100, giving 5, 10, 15, 20,
	/// 30, 40, 50, 60, 70, 80, 90 and 100. The die-hard set has the same twelve counts. A total of
	/// 25, for instance, falls between the 20 and 30 constants and matches neither.
	/// </summary>
	public const string event_killed_10_enemies = "<event_killed_10_enemies>";
	public const string achievement_brittains_wall_on_die_hard = "<achievement_brittains_wall_on_die_hard>";
	public const string event_ad_loaded_chartboost = "<event_ad_loaded_chartboost>";
	public const string event_killed_100_enemies = "<event_killed_100_enemies>";
	public const string event_killed_5_enemies = "<event_killed_5_enemies>";
	public const string achievement_brittains_wall = "<achievement_brittains_wall>";
	/// <summary>
	/// No-hit streak achievements exist for 2, 3, 4 and 5 kills without taking a hit, each in both
	/// modes, eight constants in all.
	/// </summary>
	public const string achievement_5_kills_without_taking_a_hit_on_die_hard = "<achievement_5_kills_without_taking_a_hit_on_die_hard>";
	public const string achievement_elite_sniper = "<achievement_elite_sniper>";
	public const string achievement_rocketman_on_die_hard = "<achievement_rocketman_on_die_hard>";
	/// <summary>
	/// Ally-count events exist for only 5 and only 10 allies left, plus last_man_standing, and each
	/// of the three has an _on_die_hard form.
	/// </summary>
	public const string event_only_5_allies_left = "<event_only_5_allies_left>";
	public const string event_killed_15_enemies = "<event_killed_15_enemies>";
	public const string achievement_all_bombers_down_on_die_hard = "<achievement_all_bombers_down_on_die_hard>";
	public const string event_killed_4_hindenburg = "<event_killed_4_hindenburg>";
	public const string event_rocketeer = "<event_rocketeer>";
	/// <summary>
	/// UFO events are killed_ufo and hit_by_ufo, both with _on_die_hard forms. No achievement name
	/// in this class contains ufo.
	/// </summary>
	public const string event_killed_ufo = "<event_killed_ufo>";
	public const string achievement_promoted_to_wing_commander_on_die_hard = "<achievement_promoted_to_wing_commander_on_die_hard>";
	public const string event_killed_bomber_on_die_hard = "<event_killed_bomber_on_die_hard>";
	public const string achievement_pro_gunner = "<achievement_pro_gunner>";
	/// <summary>
	/// The achievement reads london_saved while the similar event reads event_saved_london, with
	/// the words reversed. Swapping only the prefix does not turn one name into the other.
	/// </summary>
	public const string achievement_london_saved = "<achievement_london_saved>";
	/// <summary>
	/// achievement_license_to_fly and achievement_dog_fighter are the only achievements here
	/// without a die-hard twin.
	/// </summary>
	public const string achievement_license_to_fly = "<achievement_license_to_fly>";
	public const string achievement_3_kills_under_a_minute_on_die_hard = "<achievement_3_kills_under_a_minute_on_die_hard>";
	public const string event_ad_closed = "<event_ad_closed>";
	public const string event_killed_5_hindenburg_on_die_hard = "<event_killed_5_hindenburg_on_die_hard>";
	public const string achievement_5_kills_without_taking_a_hit = "<achievement_5_kills_without_taking_a_hit>";
	public const string event_killed_hindenburg = "<event_killed_hindenburg>";
	public const string achievement_3_kills_without_taking_a_hit = "<achievement_3_kills_without_taking_a_hit>";
	public const string event_fully_loaded = "<event_fully_loaded>";
	public const string event_ad_loaded = "<event_ad_loaded>";
	public const string achievement_all_hindenburgs_down_on_die_hard = "<achievement_all_hindenburgs_down_on_die_hard>";
	public const string event_killed_bomber = "<event_killed_bomber>";
	public const string event_started_level_5 = "<event_started_level_5>";
	public const string achievement_promoted_to_wing_commander = "<achievement_promoted_to_wing_commander>";
	public const string event_last_man_standing = "<event_last_man_standing>";
	public const string event_killed_10_enemies_on_die_hard = "<event_killed_10_enemies_on_die_hard>";
	public const string achievement_maverick = "<achievement_maverick>";
	public const string achievement_5_kills_under_a_minute_on_die_hard = "<achievement_5_kills_under_a_minute_on_die_hard>";
	public const string event_started_level_6_die_hard = "<event_started_level_6_die_hard>";
	public const string event_pro_gunner_on_die_hard = "<event_pro_gunner_on_die_hard>";
	public const string event_killed_30_enemies_on_die_hard = "<event_killed_30_enemies_on_die_hard>";
	/// <summary>
	/// The bomber events are killed_bomber and killed_both_bombers. all_bombers_down is the only
	/// bomber achievement stem. All three exist in both modes.
	/// </summary>
	public const string event_killed_both_bombers = "<event_killed_both_bombers>";
	public const string event_sniper_on_die_hard = "<event_sniper_on_die_hard>";
	public const string achievement_sniper_on_die_hard = "<achievement_sniper_on_die_hard>";
	public const string event_started_level_4_die_hard = "<event_started_level_4_die_hard>";
	public const string event_killed_6_hindenburg_on_die_hard = "<event_killed_6_hindenburg_on_die_hard>";
	public const string event_top_ace = "<event_top_ace>";
	public const string achievement_2_kills_without_taking_a_hit_on_die_hard = "<achievement_2_kills_without_taking_a_hit_on_die_hard>";
	public const string achievement_rocketeer_on_die_hard = "<achievement_rocketeer_on_die_hard>";
	public const string achievement_promoted_to_group_captain_on_die_hard = "<achievement_promoted_to_group_captain_on_die_hard>";
	public const string event_last_man_standing_on_die_hard = "<event_last_man_standing_on_die_hard>";
	public const string achievement_dog_fighter = "<achievement_dog_fighter>";
	public const string achievement_top_ace = "<achievement_top_ace>";
	public const string achievement_maverick_on_die_hard = "<achievement_maverick_on_die_hard>";
	public const string event_won_level_2 = "<event_won_level_2>";
	public const string achievement_elite_sniper_on_die_hard = "<achievement_elite_sniper_on_die_hard>";
	public const string achievement_promoted_to_group_captain = "<achievement_promoted_to_group_captain>";
	public const string event_game_started_on_die_hard = "<event_game_started_on_die_hard>";
	public const string event_brittains_wall = "<event_brittains_wall>";
	public const string achievement_promoted_to_flying_officer_on_die_hard = "<achievement_promoted_to_flying_officer_on_die_hard>";
	public const string event_won_level_5_die_hard = "<event_won_level_5_die_hard>";
	public const string event_hit_by_ufo_on_die_hard = "<event_hit_by_ufo_on_die_hard>";
	public const string event_killed_15_enemies_on_die_hard = "<event_killed_15_enemies_on_die_hard>";
	public const string event_killed_70_enemies_on_die_hard = "<event_killed_70_enemies_on_die_hard>";
	public const string event_started_level_5_die_hard = "<event_started_level_5_die_hard>";
	public const string event_elite_sniper = "<event_elite_sniper>";
	public const string achievement_3_hindenburgs_down = "<achievement_3_hindenburgs_down>";
	public const string event_won_level_6_die_hard = "<event_won_level_6_die_hard>";
	public const string event_killed_3_hindenburg_on_die_hard = "<event_killed_3_hindenburg_on_die_hard>";
	public const string event_ad_opened_chartboost = "<event_ad_opened_chartboost>";
	/// <summary>
	/// Like the ad events, tutorial_started and app_started have no die-hard form, whereas
	/// game_started and every other event here have both forms.
	/// </summary>
	public const string event_tutorial_started = "<event_tutorial_started>";
	public const string event_killed_2_hindenburg = "<event_killed_2_hindenburg>";
	public const string achievement_multikill_on_die_hard = "<achievement_multikill_on_die_hard>";
	public const string event_top_ace_on_die_hard = "<event_top_ace_on_die_hard>";
	public const string event_won_level_4_die_hard = "<event_won_level_4_die_hard>";
	public const string event_won_level_1 = "<event_won_level_1>";
	public const string achievement_hindenburg_down_on_die_hard = "<achievement_hindenburg_down_on_die_hard>";
	public const string event_won_level_3 = "<event_won_level_3>";
	public const string event_won_level_4 = "<event_won_level_4>";
	public const string event_won_level_5 = "<event_won_level_5>";
	public const string event_won_level_6 = "<event_won_level_6>";
	public const string event_won_level_3_die_hard = "<event_won_level_3_die_hard>";
	public const string achievement_promoted_to_squadron_leader_on_die_hard = "<achievement_promoted_to_squadron_leader_on_die_hard>";
	public const string event_won_level_2_die_hard = "<event_won_level_2_die_hard>";
	public const string achievement_promoted_to_flight_lieutenant_on_die_hard = "<achievement_promoted_to_flight_lieutenant_on_die_hard>";
	public const string event_won_level_1_die_hard = "<event_won_level_1_die_hard>";
	public const string achievement_extreme_multikill_on_die_hard = "<achievement_extreme_multikill_on_die_hard>";
	public const string event_killed_5_hindenburg = "<event_killed_5_hindenburg>";
	public const string achievement_unidentified_bandit_down_on_die_hard = "<achievement_unidentified_bandit_down_on_die_hard>";
	public const string achievement_london_saved_on_die_hard = "<achievement_london_saved_on_die_hard>";
	public const string achievement_4_kills_without_taking_a_hit = "<achievement_4_kills_without_taking_a_hit>";
	public const string event_lost_level_5_die_hard = "<event_lost_level_5_die_hard>";
	public const string event_only_10_allies_left_on_die_hard = "<event_only_10_allies_left_on_die_hard>";
	public const string achievement_3_kills_under_a_minute = "<achievement_3_kills_under_a_minute>";
	public const string achievement_top_ace_on_die_hard = "<achievement_top_ace_on_die_hard>";
	public const string event_killed_80_enemies_on_die_hard = "<event_killed_80_enemies_on_die_hard>";
	public const string event_only_5_allies_left_on_die_hard = "<event_only_5_allies_left_on_die_hard>";
	public const string achievement_shot_down_enemy_carrier_on_die_hard = "<achievement_shot_down_enemy_carrier_on_die_hard>";
	public const string event_killed_ufo_on_die_hard = "<event_killed_ufo_on_die_hard>";
	public const string event_rocketman_on_die_hard = "<event_rocketman_on_die_hard>";
	public const string event_sniper = "<event_sniper>";
	public const string achievement_weapon_upgrade = "<achievement_weapon_upgrade>";
	public const string achievement_shot_down_enemy_carrier = "<achievement_shot_down_enemy_carrier>";
	public const string achievement_city_heroes_on_die_hard = "<achievement_city_heroes_on_die_hard>";
	public const string event_hit_by_ufo = "<event_hit_by_ufo>";
	public const string achievement_unidentified_bandit_down = "<achievement_unidentified_bandit_down>";
	public const string event_axis_win_on_die_hard = "<event_axis_win_on_die_hard>";
	public const string event_killed_60_enemies_on_die_hard = "<event_killed_60_enemies_on_die_hard>";
	public const string event_killed_100_enemies_on_die_hard = "<event_killed_100_enemies_on_die_hard>";
	public const string achievement_rocketman = "<achievement_rocketman>";
	public const string event_lost_level_4_die_hard = "<event_lost_level_4_die_hard>";
	public const string event_lost_level_3_die_hard = "<event_lost_level_3_die_hard>";
	public const string achievement_fully_loaded_on_die_hard = "<achievement_fully_loaded_on_die_hard>";
	public const string event_lost_level_2_die_hard = "<event_lost_level_2_die_hard>";
	public const string event_lost_level_6 = "<event_lost_level_6>";
	public const string event_saved_london_on_die_hard = "<event_saved_london_on_die_hard>";
	public const string event_lost_level_1_die_hard = "<event_lost_level_1_die_hard>";
	public const string event_ad_closed_chartboost = "<event_ad_closed_chartboost>";
	public const string event_lost_level_1 = "<event_lost_level_1>";
	public const string event_lost_level_2 = "<event_lost_level_2>";
	public const string event_lost_level_3 = "<event_lost_level_3>";
	public const string event_lost_level_4 = "<event_lost_level_4>";
	public const string event_lost_level_5 = "<event_lost_level_5>";
	public const string event_app_started = "<event_app_started>";
	public const string achievement_all_bombers_down = "<achievement_all_bombers_down>";
	public const string event_rocketman = "<event_rocketman>";
	public const string event_started_level_3_die_hard = "<event_started_level_3_die_hard>";
	public const string achievement_promoted_to_pilot_officer_on_die_hard = "<achievement_promoted_to_pilot_officer_on_die_hard>";
	public const string event_killed_40_enemies_on_die_hard = "<event_killed_40_enemies_on_die_hard>";
	public const string event_maverick = "<event_maverick>";
	public const string event_rocketeer_on_die_hard = "<event_rocketeer_on_die_hard>";
	public const string event_saved_london = "<event_saved_london>";
	public const string achievement_promoted_to_flying_officer = "<achievement_promoted_to_flying_officer>";
	public const string event_started_level_2_die_hard = "<event_started_level_2_die_hard>";
	public const string event_killed_3_hindenburg = "<event_killed_3_hindenburg>";
	public const string event_elite_sniper_on_die_hard = "<event_elite_sniper_on_die_hard>";
	public const string event_killed_2_hindenburg_on_die_hard = "<event_killed_2_hindenburg_on_die_hard>";
	public const string event_maverick_on_die_hard = "<event_maverick_on_die_hard>";
	public const string event_game_started = "<event_game_started>";
	public const string event_killed_20_enemies_on_die_hard = "<event_killed_20_enemies_on_die_hard>";
	public const string achievement_city_heroes = "<achievement_city_heroes>";
	public const string achievement_extreme_multikill = "<achievement_extreme_multikill>";
	public const string event_killed_90_enemies = "<event_killed_90_enemies>";
	public const string event_started_level_1_die_hard = "<event_started_level_1_die_hard>";
	public const string achievement_3_kills_without_taking_a_hit_on_die_hard = "<achievement_3_kills_without_taking_a_hit_on_die_hard>";
	public const string event_killed_80_enemies = "<event_killed_80_enemies>";
	public const string achievement_fully_loaded = "<achievement_fully_loaded>";
	public const string event_killed_6_hindenburg = "<event_killed_6_hindenburg>";
	public const string event_ad_opened = "<event_ad_opened>";
	public const string event_killed_70_enemies = "<event_killed_70_enemies>";
	public const string event_pro_gunner = "<event_pro_gunner>";
	public const string event_city_heroes_on_die_hard = "<event_city_heroes_on_die_hard>";
	public const string event_killed_hindenburg_on_die_hard = "<event_killed_hindenburg_on_die_hard>";
	public const string event_killed_60_enemies = "<event_killed_60_enemies>";
	public const string event_killed_50_enemies = "<event_killed_50_enemies>";
	public const string event_killed_40_enemies = "<event_killed_40_enemies>";
	public const string event_killed_30_enemies = "<event_killed_30_enemies>";
	public const string achievement_sniper = "<achievement_sniper>";
	/// <summary>
	/// Both leaderboard names contain a double underscore. Like the level events, they mark the
	/// die-hard board with _die_hard rather than _on_die_hard.
	/// </summary>
	public const string leaderboard_wings_of_war__london_squadron = "<leaderboard_wings_of_war__london_squadron>";
	public const string event_killed_20_enemies = "<event_killed_20_enemies>";
	public const string event_killed_50_enemies_on_die_hard = "<event_killed_50_enemies_on_die_hard>";
	public const string achievement_2_kills_without_taking_a_hit = "<achievement_2_kills_without_taking_a_hit>";
	public const string achievement_3_hindenburgs_down_on_die_hard = "<achievement_3_hindenburgs_down_on_die_hard>";
	public const string event_ad_failedtoload = "<event_ad_failedtoload>";
	public const string event_only_10_allies_left = "<event_only_10_allies_left>";
	public const string leaderboard_wings_of_war__london_squadron_die_hard = "<leaderboard_wings_of_war__london_squadron_die_hard>";
	public const string event_axis_win = "<event_axis_win>";
	public const string achievement_pro_gunner_on_die_hard = "<achievement_pro_gunner_on_die_hard>";
	public const string event_ad_failedtoload_chartboost = "<event_ad_failedtoload_chartboost>";
	public const string achievement_weapon_upgrade_on_die_hard = "<achievement_weapon_upgrade_on_die_hard>";
	public const string event_brittains_wall_on_die_hard = "<event_brittains_wall_on_die_hard>";
	public const string event_killed_5_enemies_on_die_hard = "<event_killed_5_enemies_on_die_hard>";
	public const string achievement_4_kills_without_taking_a_hit_on_die_hard = "<achievement_4_kills_without_taking_a_hit_on_die_hard>";
	public const string achievement_take_out_enemy_guns = "<achievement_take_out_enemy_guns>";
	public const string achievement_hindenburg_down = "<achievement_hindenburg_down>";
	public const string achievement_all_hindenburgs_down = "<achievement_all_hindenburgs_down>";
	public const string achievement_take_out_enemy_guns_on_die_hard = "<achievement_take_out_enemy_guns_on_die_hard>";
	public const string event_killed_90_enemies_on_die_hard = "<event_killed_90_enemies_on_die_hard>";
	public const string achievement_promoted_to_pilot_officer = "<achievement_promoted_to_pilot_officer>";
	public const string achievement_promoted_to_flight_lieutenant = "<achievement_promoted_to_flight_lieutenant>";
	public const string event_killed_both_bombers_on_die_hard = "<event_killed_both_bombers_on_die_hard>";
}
