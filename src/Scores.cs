/*
 * Pinball scoring zone: a candy entering its trigger earns the score for this type, emits
 * particles, and then either ends that ball's pinball run or plays a score sound.
 */
using UnityEngine;

class Scores : MonoBehaviour
{ 

    public PinballScoresType type;
    public bool killsBall;
    public ParticleSystem particles;

    public void OnTriggerEnter2D(Collider2D col)
    {
        var co = col.GetComponent<CandyObject>();
        // Colliders without a CandyObject are ignored, so no score, particles or sound.
        if (co != null)
        {
            // GetPinballScores throws for an unhandled type, and it runs before any particles or
            // sound.
            The.gameLogic.AddScore(ScoresSetup.GetPinballScores(type), co.gameObject, co.GetColor());
            if (particles != null)
            {
                particles.Emit(30);
            }
            if (killsBall)
            {
                SoundUtils.PlaySound(SoundFxManager.instance.pinballBallCollected, 1f);
                co.EndPinball();
            }
            else
            {
                SoundUtils.PlaySound(SoundFxManager.instance.pinballScored, 1f);   
            }
        }
    }
}
