/*
 * Payment service base that grants gifted lives and keeps wealth in step with the server.
 * AcceptServerIncome polls the server's balances through AcceptServerWealthChanges, which turns
 * bonus rubies into rubies and grants premium and no-ads. OnWealthChanged and NotifyWhenLivesFull
 * drive the life timer and the "lives full" notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public abstract class StandalonePaymentService : AbstractPaymentService {	
	protected StandalonePaymentService() : base()
	{
	}

	public override void IncomeTimerEnded(WealthType wealthType)
	{
	}

	public override void ProcessGift(GiftResponse giftResponse)
	{
		var type = giftResponse.type;
		// Only LIFE gifts have an effect here, each adding one life locally.
		if (type == GiftType.LIFE) 
		{
			Wealth.AddLocally(WealthType.LIVES, 1, TransactionType.LifeGift, DateTime.UtcNow);
		}
	}

	protected IEnumerator AcceptServerIncome()
	{
		// The first poll comes after 1 second, then one every 21 seconds (a 20 second wait plus 1)
		// while the coroutine runs. WaitForSeconds uses scaled game time.
		while (true)
		{
			yield return new WaitForSeconds(1f);
			AcceptServerWealthChanges();
			yield return new WaitForSeconds(20f);
		}
	}

	protected void AcceptServerWealthChanges()
	{
		var request = GetWealthRequest.CreateWealthRequest();
		Server.SendPostRequest(request, (request1) => {
            Debug.Log("Wealth: " + request1.www.ResponseText() +  " transactions:" + Wealth.GetUnreportedTransactionsCount());			
            // Server balances are applied only when every local transaction has been reported, so
            // a pending local change is not overwritten; otherwise this poll does nothing.
            if (Wealth.GetUnreportedTransactionsCount() == 0) { // check NO incoming changes
                try { 
                    var wealths = request1.DecodeResponseArray<W>(W.DeserializeJson);                        
                    if (wealths != null) {
                        foreach (var w in wealths) {
                            // A type name this game does not know is passed over.
                            if (!Enum.IsDefined(typeof(WealthType), w.type)) {
                                continue;
                            }
                            var type = (WealthType) Enum.Parse(typeof(WealthType), w.type);
                            Debug.Log("W:" + w.balance + ": of " + w.type);
                            if (type == WealthType.BONUS_RUBIES) { // give bonus
                                if (w.balance > 0) {
                                    var balance = w.balance;
                                    // The whole bonus balance is reported as consumed, and the
                                    // same rubies are added and saved only in the callback.
                                    Wealth.ReportConsume(type, -balance, 0, TransactionType.BonusIncome, () => { 
                                        Debug.Log("Adding "  + balance + " rubies from server");
                                        Wealth.Add(WealthType.RUBIES, balance, TransactionType.BonusIncome);
                                        Wealth.SaveCurrentState(); // save change instantly since user can leave game                                                     
                                    }, true);                            
                                }                            
                            }
                            else if (type == WealthType.PREMIUM_ACCOUNT && w.balance > 0) {
                                // Premium and no-ads are granted on any positive balance; other
                                // known types are ignored.
                                Wealth.GiveEnchant(WealthType.PREMIUM_ACCOUNT);
                            }     
                            else if (type == WealthType.NO_ADS && w.balance > 0) {
                                Wealth.GiveEnchant(WealthType.NO_ADS);
                            }                                                                                                                                                                       
                        }
                    }
                } catch (Exception e) {
                    Debug.LogError("Error while sync wealth: " + e);
                }
            } 			
		});
	}

	public override void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType, DateTime updateTime)
	{
		if (type == WealthType.LIVES) 
		{	
            // At the maximum no timer is needed, so the pending life income is removed.
            if (newValue == RubySetup.MaxLives) {
                Wealth.RemoveNextIncome(WealthType.LIVES);
            } else {	
                // Example with MaxLives 5: spending a life from 5 gives newValue 4, delta -1 and
                // oldValue 5. The timer then starts at updateTime plus LifeIncomeDelay, converted
                // to seconds from now. Spending from below the maximum leaves the running timer
                // alone.
                int oldValue = newValue - delta;
                if (txType == TransactionType.SpendLife && oldValue >= RubySetup.MaxLives)
                {
                    DateTime nextIncomeTime = updateTime.AddSeconds(RubySetup.LifeIncomeDelay);
                    TimeSpan delta2 = nextIncomeTime - DateTime.UtcNow;
                    Wealth.SetSecondsTilNextIncome(WealthType.LIVES, (float)delta2.TotalSeconds);                                        
                    Debug.Log("Current lives: " + newValue + " next: " + Wealth.GetNextWealthUpdateDelay (WealthType.LIVES));            
                    Wealth.LastHeartIncrease = updateTime;
                }
                if (txType == TransactionType.LifeIncomeByTimer) {
                    Wealth.LastHeartIncrease = updateTime;
                }
            }
		}
	}

	public override void NotifyWhenLivesFull(bool onlyWhenEmpty)
	{
		int livesCount = Wealth.Get (WealthType.LIVES);
		if (livesCount < RubySetup.MaxLives) {
			// onlyWhenEmpty limits this to a player with no lives left.
			if (livesCount == 0 || !onlyWhenEmpty) {            
				// Time to the next life, plus a full delay for each further missing life. Example:
				// MaxLives 5, 2 lives, next life in 100 s and a delay of 1800 s give 100 + (5 - 1
				// - 2) × 1800 = 3700 s.
				float restLivesDelay = Wealth.GetNextWealthUpdateDelay(WealthType.LIVES) + (RubySetup.MaxLives - 1 - livesCount) * RubySetup.LifeIncomeDelay;
                // All pending local notifications are removed first, so only this one stays
                // scheduled.
                Notifications.RemoveAllLocalNotifications();
				Notifications.ScheduleLocalNotification(DateTime.UtcNow.AddSeconds(restLivesDelay), Localization.Get("LivesFull"), Localization.Get("BackToGame"));
			}
		}
	}	

	public override void Init(string userid) {
		base.Init(userid);	
		// Lives are checked right after the base init.
		Wealth.CheckAndGiveLives ();
	}

	public override void OnAuthorized () {
	}
}
