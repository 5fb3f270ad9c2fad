// Stand-in for the ad service (no ad is fetched): says that a full-screen ad was shown.
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
    public void OnClickAdmobFullAds()
    {
        Debug.Log("ad: full-screen ad shown");
    }
}
