using AsmodeeNet.RestApi;
using TMPro;
using UnityEngine;

/// <summary>
/// One row of the leaderboard: rank, name and score.
/// </summary>
public class LeaderboardPlayerInfo : MonoBehaviour
{
	public TextMeshProUGUI RankText;
	public TextMeshProUGUI NameText;
	public TextMeshProUGUI ScoreText;

	public void Initialize(FetchGameRank aRankData)
	{
		RankText.text = aRankData.Rank.ToString();
		NameText.text = aRankData.Name;
		ScoreText.text = aRankData.Score.ToString();
	}
}
