/*
 * Wraps one interstitial ad. InitAd creates the ad and a reusable request only when told it runs
 * on Android; RequestInterstitialAd loads the ad unless it is already loaded, and
 * ShowInterstitialAd shows it once loading has finished.
 */
using UnityEngine;
using GoogleMobileAds.Api;

namespace GALVETIX{
	public class nsAdmob : MonoBehaviour{
		private InterstitialAd interAd;
		private AdRequest request;

		/// <summary>
		/// Reads interAd directly, so it throws NullReferenceException until InitAd(true) has run.
		/// </summary>
		public bool IsLoaded { get{ return interAd.IsLoaded(); }}

		public void InitAd(bool _runAndroid){
			if(_runAndroid){
				interAd = new InterstitialAd("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX");
				request = new AdRequest.Builder().Build();
			}
		}
				
		public void RequestInterstitialAd(){
			if(object.Equals(interAd, null)){ return; }
			
			if(interAd.IsLoaded().Equals(false)){ interAd.LoadAd(request); }
		}
		
		public void ShowInterstitialAd(){
			if(object.Equals(interAd, null)){ return; }

			if(interAd.IsLoaded()){ interAd.Show(); }
		}
	}
}
