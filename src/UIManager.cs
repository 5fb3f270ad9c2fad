using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIManager : MonoBehaviour
{
    public GameManager _gameManager;

    public GameObject tutorialWindow;
    public GameObject gameOverWindow;
    public GameObject goalWindow;

    public GameObject[] window;

    public void TutorialOpen()
    {
        tutorialWindow.SetActive(true);
    }

    // The window from which continue and retry are pressed; the score band and the totals are
    // reported at each death.
    public void GameOver()
    {
        gameOverWindow.SetActive(true);
        _gameManager.DieCheck(_gameManager.tscore);
        _gameManager.AchievementUpdate();
    }

    // Clearing stage n opens stage n+1 and keeps the stage's best star count.
    public void Goal()
    {
        goalWindow.SetActive(true);

        int stage = GameManager.railColorInt;
        ObscuredPrefs.SetInt("OPEN_STAGE_" + (stage + 1).ToString(), 1);

        int star = 1;
        if (_gameManager.tscore >= _gameManager.stageMaxScore)
        {
            star = 3;
        }
        else if (_gameManager.tscore * 2 >= _gameManager.stageMaxScore)
        {
            star = 2;
        }
        if (star > ObscuredPrefs.GetInt("STAR_NUM_" + stage.ToString(), 0))
        {
            ObscuredPrefs.SetInt("STAR_NUM_" + stage.ToString(), star);
        }
    }

    public void OpenWindowSet(int num)
    {
        for (int i = 0; i < window.Length; i++)
        {
            window[i].SetActive(i == num);
        }
    }

    public void AllBallHave()
    {
        // Balls are numbered 0 to 23; FestivalOpen chooses 23, the last.
        for (int i = 0; i < 24; i++)
        {
            ObscuredPrefs.SetInt("BALL_HAVE_" + i.ToString(), 1);
        }
    }
}
