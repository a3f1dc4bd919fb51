// Stand-in for the ad service (banners, interstitials, rewarded videos), which is not rebuilt here:
// each call prints what was asked for. It shows no ad and grants no reward.
using System.Runtime.CompilerServices;

public class AdsManager
{
    public static AdsManager Instance = new AdsManager();

    public void ShowBannerAtTop() => Ask();
    public void ShowInterstitial() => Ask();
    public void ShowUnityRewardedAdd() => Ask();
    public void Level_Selection_Admob_Unity_CB() => Ask();
    public void Level_Exit_CB_Unity_Admob() => Ask();
    public void Level_Fail_CB_Unity_Admob() => Ask();
    public void Level_Clear_CB_Unity_Admob() => Ask();
    public void Level_Pause_Unity_CB_Admob() => Ask();

    void Ask([CallerMemberName] string call = null) => System.Console.WriteLine("ads: " + call);
}
