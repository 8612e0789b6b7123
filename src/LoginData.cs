/*
 * Holds the login-time gift and bonus state. The constructor takes giftAfter and bonuses from the
 * token and starts the gift timer; the two properties combine that timer with the friend count
 * from Friends to decide whether gifts can be sent.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoginData
{
    /// <summary>
    /// Copied from the token after negative values are clamped to 0.
    /// </summary>
    public float giftAfter;
    public List<BonusResponse> bonuses;

    internal DateTimeTimer giftTimer;

    public LoginData(LoginToken loginToken)
    {
        if (loginToken != null)
        {
            Debug.Log("New login token:" + loginToken);
            // Example: a token giftAfter of -5 is stored as 0, so the timer starts with no wait.
            if (loginToken.giftAfter < 0L)
            {
                loginToken.giftAfter = 0L;
            }
            giftAfter = loginToken.giftAfter;
            bonuses = loginToken.bonuses;
            giftTimer = new DateTimeTimer(giftAfter);
        }
        else
        {
            Debug.Log("New login token is NULL");
        }

        // Covers both a null token and a token without bonuses, so bonuses is never null after
        // construction.
        if (bonuses == null)
        {
            bonuses = new List<BonusResponse>();
        }
    }

    /// <summary>
    /// False when there is no timer (null token) or no friends; otherwise true once the timer has
    /// ended.
    /// </summary>
    public bool CanGiftsBeSentNow
    {
        get
        {
            if (giftTimer == null)
            {
                return false;
            }
            if (Friends.GetFriendsCount() == 0)
            {
                return false;
            }
            return giftTimer.IsEnded();
        }
    }

    public bool CanGiftsBeSentInGeneral
    {
        get
        {
            // True whenever at least one friend exists, even with the timer running. Example: 3
            // friends with time left gives false for Now and true here.
            return CanGiftsBeSentNow || Friends.GetFriendsCount() > 0;
        }
    }
}
