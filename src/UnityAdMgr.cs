/*
 * Wraps Unity Ads. Initialize registers the game id, then ShowJustAd and ShowRewardedAd play a
 * placement only when Advertisement.IsReady reports it, passing the caller's handler as result
 * callback. When not ready, ShowJustAd returns false, while ShowRewardedAd gives no signal and
 * never calls the handler.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdMgr : csSingleton<UnityAdMgr> 
{
    private const string game_id = "YOUR_UNITY_ADS_GAME_ID";
    const string rewarded_video_id = "rewardedVideo";
	const string just_video_id = "justVideo";

	public void Initialize() //스타트에 두는게 맞는데 확인용 타이틀에서 
    {
        print("renronex ads Initialize - " + game_id);
        Advertisement.Initialize(game_id);
    }
	
	public bool ShowJustAd(System.Action<ShowResult> handle)
	{
		print("show just ad");

		if (Advertisement.IsReady(just_video_id))
		{
			print("just ad GO");
			var options = new ShowOptions { resultCallback = handle };
			Advertisement.Show(just_video_id, options);
		}
		else
		{
			print("just ad no ready");
			return false;
		}

		return true;
	}

	public void ShowRewardedAd(System.Action<ShowResult> handle)
    {       
		if (Advertisement.IsReady(rewarded_video_id))
		{
			var options = new ShowOptions { resultCallback = handle };
			Advertisement.Show(rewarded_video_id, options);
		}
	}
	
}
