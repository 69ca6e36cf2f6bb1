/*
 * Delegate shape for reporting progress on an id, with a bool result sent to the callback.
 */
using System;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
