/*
 * Event visibility states start at 1, so the default value 0 matches neither member.
 */
using UnityEngine;

namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed = 2
    }

}
