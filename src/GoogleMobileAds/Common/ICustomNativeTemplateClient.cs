/*
 * Contract for a loaded custom-template native ad. GetAvailableAssetNames supplies the asset names
 * that GetText and GetImageByteArray look up. Clicks on named assets and impressions are reported
 * back.
 */
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    internal interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<String> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
