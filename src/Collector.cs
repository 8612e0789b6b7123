/*
 * A scoring pot that shows its score, taken from ScoresSetup for its type, and awards that score
 * with 25 particles when a ball falls into it.
 */
using UnityEngine;

public class Collector : MonoBehaviour
{
    public CollectorType type;
    public TextMesh ScoreLabel;
    public ParticleSystem collectorParticles;
    void Awake()
    {
        ScoreLabel.text = GetScores().ToString();
    }
    public void SpawnParticles()
    {
        collectorParticles.Emit(25);
    }

    public void SpawnScore(ColorKind getColor)
    {
        // Passes the ball's color along with the score.
        The.gameLogic.AddScore(GetScores(), gameObject, getColor);
        SpawnParticles();
    }

    public int GetScores()
    {
        return ScoresSetup.GetCollectorScores(type);
    }
}
