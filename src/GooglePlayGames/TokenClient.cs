using System;
using UnityEngine;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    internal interface TokenClient
    {
        /// <summary>
        /// Gets the email address
        /// </summary>
        /// <returns>The e-mail address</returns>
        string GetEmail();

        /// <summary>
        /// Callback overload of GetEmail, in which the address arrives together with a status code.
        /// </summary>
        void GetEmail(Action<CommonStatusCodes, string> callback);

        /// <summary>
        /// Gets the access token for the current user/authenticated
        /// client pair
        /// </summary>
        /// <returns>The access token.</returns>
        string GetAccessToken();

        /// <summary>
        /// Takes the server client ID, and the resulting ID token is delivered through the
        /// callback.
        /// </summary>
        void GetIdToken(string serverClientId, Action<string> idTokenCallback);

        void SetRationale(string rationale);
    }
}
