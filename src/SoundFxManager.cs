/*
 * Scene component that offers its audio clips through a static instance set in Awake; Paddle and
 * Scores read their pinball clips from it.
 */
using UnityEngine;

public class SoundFxManager : MonoBehaviour
{
    /// <summary>
    /// Null until some instance's Awake runs; a later instance's Awake replaces the earlier
    /// reference.
    /// </summary>
    internal static SoundFxManager instance;
    public AudioClip ballShoot;
    public AudioClip ballSwap;
    public AudioClip ballConnect;
    public AudioClip ballDisconnect;
    public AudioClip ballCollide;
    public AudioClip chainProgress;
    public AudioClip chainEnded;
    public AudioClip gameStart;
    public AudioClip gameWin;
    public AudioClip gameLost;
    public AudioClip star1Earned;
    public AudioClip star2Earned;
    public AudioClip star3Earned;
    public AudioClip ballsRemaining5;
    public AudioClip ballsRemainingLast;
    public AudioClip ballEnteredPot;
    public AudioClip pinballStart;
    public AudioClip pinballFlipper;
    public AudioClip pinballScored;
    public AudioClip pinballBallCollected;

    void Awake()
    {
        instance = this;
    }
}
