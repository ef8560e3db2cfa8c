/*
 * Sends score values to the ScoreController boards and tracks the highest score seen. SetScore
 * writes one board by type. UpdateScore sends the current score to every board: high score and
 * session best only go up, and the current score is always written. It then turns on star spinning
 * on every board when the current score reaches the high score.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScoreBoardManager : MonoBehaviour
{
    public List<ScoreController> ScoreControllers;

    public int HighScore { get; private set; }

    public void SetScore(ScoreType scoreType, int score)
    {
        // Only the first board of the given type is set. An unmatched type changes nothing, not
        // even HighScore.
        var scoreBoard = ScoreControllers.FirstOrDefault(board => board.type == scoreType);

        if (scoreBoard != null)
        {
            scoreBoard.SetScore(score);
            if (score > HighScore)
                HighScore = score;
        }
    }

    public void UpdateScore(int currentScore)
    {
        // Negative scores are shown and compared as 0.
        if (currentScore < 0)
        {
            currentScore = 0;
        }

        foreach (ScoreController controller in ScoreControllers)
        {
            switch (controller.type)
            {
                case ScoreType.Highscore:
                    if (controller.Score < currentScore)
                    {
                        controller.SetScore(currentScore);
                        HighScore = currentScore;
                    }
                    break;
                case ScoreType.SessionBest:
                    if (controller.Score < currentScore)
                    {
                        controller.SetScore(currentScore);
                    }
                    break;
                case ScoreType.Currentscore:
                    controller.SetScore(currentScore);
                    break;
                default:
                    break;
            }
        }
        // After the loop the high score board is at least currentScore, so this is true only when
        // the two are equal. For example, a high score of 50 and a current score of 60 gives 60 ≤
        // 60, so the stars spin. A current score of 40 gives 50 ≤ 40, so they do not.
        bool spinStars = (ScoreControllers.Find(controller => controller.Score <= currentScore && controller.type == ScoreType.Highscore) != null);
        // A score of 0 never spins the stars, even on an empty board.
        ScoreControllers.ForEach(score => score.SetStarSpin(spinStars && currentScore > 0));
    }
}
