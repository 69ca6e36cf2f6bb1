/*
 * Contract for a platform ad loader. LoadAd returns nothing, so success or failure is seen only
 * through the two events. C# events do not replay, so handlers must be attached before loading.
 */
using System;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation;

namespace GoogleMobileAds.Common
{
    internal interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
