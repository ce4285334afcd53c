/*
 * Decides and shows ads using the stored ads-free flag and the rates from the web config, both
 * reached through AppManager.Instance. The interstitial, banner and gift checks return early when
 * the ads-free flag is set. Banners and interstitials use the first entry of the ad order for
 * their key.
 */
using UnityEngine;

public class AdsManager : MonoBehaviour {

	private Data data { get { return AppManager.Instance.data; } }
	private WebConfig config { get { return AppManager.Instance.webConfig; } }

	public bool IsHitInterstitial(){
		if (data.CheckAdsFreeFlag ()) {
			return false;
		}
		// Random.Range(0, 100) gives 0-99, so a rate of 30 hits 30% of the time.
		return Random.Range (0, 100) < config.insteRateEnd;
	}

	public void RequestInterstitial(){
		AdInterstitial.Load (config.GetAdOrderArray ("INSTE") [0]);
	}

	public void ShowAdsInterstitial(){
		if (data.CheckAdsFreeFlag ()) {
			return;
		}
		AdInterstitial.Show ();
		data.AddInterstitialCount ();
	}

	public void ShowAdsGame(){
		ShowBanner ("GAME");
	}

	public void ShowAdsPause(){
		ShowBanner ("PAUSE");
	}

	public void ShowAdsEnd(){
		ShowBanner ("END");
	}

	private void ShowBanner(string key){
		if (data.CheckAdsFreeFlag ()) {
			return;
		}
		AdBanner.Show (key, config.GetAdOrderArray (key) [0]);
	}

	public void HideAdAll(){
		AdBanner.HideAll ();
	}

	//ギフト動画を出すか: iRewardInterval回ごとに iRewardRatio%
	public bool IsHitGiftReward(){
		if (data.CheckAdsFreeFlag () || config.iRewardInterval <= 0) {
			return false;
		}
		// With interval 3 and ratio 50, play counts 3, 6, 9 and so on roll a 50% chance; other
		// counts never do.
		return data.playCount % config.iRewardInterval == 0 && Random.Range (0, 100) < config.iRewardRatio;
	}

	public int numOfGiftRewardCoins(){
		string[] minMax = config.rewardCoinsMinMax;
		if (minMax.Length < 2) {
			return 0;
		}
		// The integer upper bound is exclusive, so the +1 makes the maximum reachable: "10" and
		// "20" give 10-20.
		return Random.Range (int.Parse (minMax [0]), int.Parse (minMax [1]) + 1);
	}

	public void SetAdfuriCallbackObject(GameObject obj){
		AdfurikunMovieRewardUtility.instance.setMovieRewardSrcObject (obj);
	}

	public void PlayAdfuriMovieReward(){
		AdfurikunMovieRewardUtility.instance.playMovieReward ();
	}

	public bool IsAdfuriMovieRewardReady(){
		return AdfurikunMovieRewardUtility.instance.isPreparedMovieReward ();
	}
}
