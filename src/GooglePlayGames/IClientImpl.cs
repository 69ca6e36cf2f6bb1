using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    /// <summary>
    /// Platform-specific client implementation used to initialize and query the game services.
    /// </summary>
    internal interface IClientImpl
    {
        /// <summary>
        /// Creates a native platform configuration to use to initialize the client.
        /// </summary>
        /// <returns>the platform configuration</returns>
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();

        // Fetch the access token and other identifying information.
        TokenClient CreateTokenClient(string playerId, bool reset);

        /// <summary>
        /// The result arrives through the callback, with a status code alongside the stats, rather
        /// than as a return value. apiClientPtr is passed as a raw native IntPtr handle.
        /// </summary>
        void GetPlayerStats(
            System.IntPtr apiClientPtr,
            Action<CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);
    }
}
