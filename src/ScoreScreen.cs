using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class ScoreScreen : MonoBehaviour {

	// The game's own board comes first.
	public string[] leaderboards;
	public Text scoreText;
	public Text boardText;

	private IScore[][] boards;

	// Shows the run's score, reports it to the game's board and loads the entries of every board.
	public void loadScores (int score) {
		scoreText.text = "SCORE: " + score;
		GB.manager.addScore (score, leaderboards [0]);
		boards = new IScore[leaderboards.Length][];
		for (int i = 0; i < leaderboards.Length; i++) {
			int board = i;
			Social.LoadScores (leaderboards [i], (IScore[] scores) => {
				boards [board] = scores;
			});
		}
	}

	public void getLeaderboard (int index) {
		string text = leaderboards [index];
		if (boards [index].Length == 0) {
			text += "\nNO SCORES YET";
		}
		foreach (IScore score in boards [index]) {
			text += "\n" + score.rank + ". " + score.formattedValue;
		}
		boardText.text = text;
	}
}
