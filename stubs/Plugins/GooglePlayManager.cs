// Stand-in for Google Play Games (no sign-in, nothing is sent): says which figures it would report.
using UnityEngine;

public class GooglePlayManager : MonoBehaviour
{
    public void AchievementSet(int totalStrike, int bestStrike, int score)
    {
        Debug.Log("achievements: total strikes " + totalStrike + ", best streak " + bestStrike + ", score " + score);
    }
}
