/*
 * Holds one leaderboard row's rank, name and score texts and colours all three the same. The
 * user's own row uses RGB (0, 196, 255) on a 0–255 scale, and other rows use grey 50.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardItem : MonoBehaviour 
{
    public Text txtRank;
    public Text txtName;
    public Text txtScore;

    public void SetAsUser(bool b = true)
    {
        Color userColor = b ? new Color(0f, 196f / 255, 1f) : new Color(50f / 255, 50f / 255, 50f / 255);

        txtRank.color  = userColor;
        txtName.color  = userColor;
        txtScore.color = userColor;
    }
}
