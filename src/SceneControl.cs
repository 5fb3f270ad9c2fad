/*
 * Reloads the "Game" scene from retry and restart calls after resetting timeScale to 1. A static
 * counter survives reloads, and every second call shows a full-screen ad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneControl : MonoBehaviour
{
    public AdMobManager _adMobManager;
    static int adMobCount = 0;
    public static bool reStart = false;

    public void ReTry()
    {
        AdMobCount();
        Time.timeScale = 1;
        reStart = false;
        SceneManager.LoadScene("Game");
    }
    public void ReStartGame()
    {
        AdMobCount();
        // The count after the increment decides. An even count has just shown an ad and clears
        // reStart, while an odd count sets it.
        if(adMobCount % 2 == 0)
        {
            Time.timeScale = 1;
            reStart = false;
            SceneManager.LoadScene("Game");
        }
        else
        {
            Time.timeScale = 1;
            reStart = true;
            SceneManager.LoadScene("Game");
        }
    }
    void AdMobCount()
    {
        adMobCount += 1;
        if(adMobCount % 2 == 0)
        {
        _adMobManager.OnClickAdmobFullAds();
        }
    }
}
