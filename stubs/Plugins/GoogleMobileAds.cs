// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): an interstitial that loads at once and, when shown, adds "ad <unit id>" to StandIn.Received.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public sealed class AdRequest
    {
        AdRequest()
        {
        }

        public sealed class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public sealed class InterstitialAd
    {
        readonly string unitId;
        bool loaded;

        public InterstitialAd(string adUnitId) => unitId = adUnitId;

        public bool IsLoaded() => loaded;

        public void LoadAd(AdRequest request) => loaded = true;

        public void Show()
        {
            if (loaded)
            {
                StandIn.Received.Add("ad " + unitId);
                loaded = false;
            }
        }
    }
}
