/*
 * Starts the game's online services. The first Init call checks two required callbacks, creates a
 * persistent IntegrationService object holding the Integration, OnlineSaves and Server components,
 * and runs InitSystemCoroutine. That coroutine records the device id, builds the payment service
 * and wealth, waits for authorization, may switch partner, and grants or shows bonuses. Later Init
 * calls only re-fire progress readiness, restart the ping loop and show the gifts popup.
 * PingCoroutine polls the server, merging bonuses and gifts, and slows down while the server
 * reports overload. Static helpers forward to the payment service or spend rubies on gold and
 * stars, saving progress after each successful spend.
 */
using UnityEngine;
using SimpleJson;
using System;
using System.Collections;
using System.Collections.Generic;

class Integration : MonoBehaviour
{
    /// <summary>
    /// Separates first-time setup from the lighter repeat path. It is set only after both callback
    /// checks pass, so a thrown check leaves it false and the next call checks again.
    /// </summary>
    static bool initialized = false;
    public static Integration instance;
    /// <summary>
    /// Set by the ping callback on a ServerOverloaded error and read after each ping to choose a
    /// 120 s rather than a 20 s wait.
    /// </summary>
    bool lightMode;

    public static void Init()
    {
        if (initialized)
        {
            if (The.gameKind == GameKind.Campaign && Saves.isReady)
            {
                IntegrationCallbacks.OnProgressReady();
            }
            // The repeat path relies on the first call having created instance, since the ping
            // loop is restarted on it.
            OnAuthorizationSuccessSaveReady();
            ShowGiftsAndBonusesPopup();
        }
        else
        {
            if (IntegrationCallbacks.ShowGiftsAndBonusesPopup == null)
            {
                Debug.LogError("IntegrationCallbacks.ShowGiftsAndBonusesPopup is not set");
                throw new Exception("IntegrationCallbacks.ShowGiftsAndBonusesPopup is not set");
            }
            if (IntegrationCallbacks.OnRubiesChanged == null)
            {
                Debug.LogError("IntegrationCallbacks.OnRubiesChanged is not set");
                throw new Exception("IntegrationCallbacks.OnRubiesChanged is not set");
            }
            initialized = true;
            SetDeviceID();
            StatisticCollector.Init();
            // The Game Center backend is assigned before Init because Init authenticates only
            // through a non-null instance; the empty callback leaves the result to
            // ProcessAuthentication's logging.
            LeaderboardAchievementService.instance = new LeaderboardAchievementGameCenter();
            LeaderboardAchievementService.Init(delegate { });

            var integrationGo = new GameObject("IntegrationService");
            // Keeps this object, and with it the ping loop and the services on it, alive across
            // scene loads.
            DontDestroyOnLoad(integrationGo);

            instance = integrationGo.AddComponent<Integration>();
            OnlineSaves.SetInstance(integrationGo.AddComponent<OnlineSaves>());
            Server.SetInstance(integrationGo.AddComponent<Server>());

            // The static StartCoroutine below runs routines on instance, so this call must follow
            // the AddComponent that assigns it.
            StartCoroutine(instance.InitSystemCoroutine());
        }
    }

    public static void SetDeviceID()
    {
        GlobalSetup.deviceID = SystemInfo.deviceUniqueIdentifier;
    }

    IEnumerator InitSystemCoroutine()
    {
        // The device id is stored under this key. If a different id is already there, an x is
        // appended and the next key is tried, up to 100 keys. Example: the key holds id A and the
        // device now reports B, so B is saved under the key plus x, unless that key holds yet
        // another id.
        string key = "DeviceUniqueIdentifier46";
        Debug.Log("InitSystemCoroutine");
        var currentId = SystemInfo.deviceUniqueIdentifier;
        if (currentId != string.Empty)
        {
            for (int i = 0; i < 100; i++)
            {
                var oldId = PlayerPrefs.GetString(key, string.Empty);
                if (oldId == string.Empty)
                {
                    PlayerPrefs.SetString(key, currentId);
                    PlayerPrefs.Save();
                    break;
                }
                if (oldId != currentId)
                {
                    key += "x";
                }
                else
                {
                    break;
                }
            }
        }

        Payments.CreatePaymentService(instance.gameObject);
        Wealth.Init();
        Payments.InitPaymentService();

        if (IntegrationCallbacks.OnPaymentSystemInit != null)
        {
            IntegrationCallbacks.OnPaymentSystemInit();
        }

        // Each of these three checks ends the coroutine with only a log, so no authorization wait,
        // saves or bonuses follow.
        if (The.paymentService == null)
        {
            Debug.LogError("Payment Service = null");
            yield break;
        }

        if (Wealth.playerWealth == null)
        {
            Debug.LogError("playerWealth = null");
            yield break;
        }

        if (PartnerSetup.currentPartnerConfig == null)
        {
            Debug.LogError("PartnerSetup.CurrentPartnerConfig = null");
            yield break;
        }

        // Waits one frame per pass until the service's auth timeout ends, an auth result arrives,
        // or Auth is marked ready.
        var authTimeout = new RealTimer(The.paymentService.GetAuthTimeout());
        while (!authTimeout.IsEnded() && Auth.currentAuth == null && !Auth.isReady)
        {
            yield return null;
        }

        // A login with another partner discards the first auth result and waits again with the
        // timeout of the newly switched service.
        if (Auth.HasLogedInWithPartner() && Auth.GetAuthorizationInfo().GetPartnerKind() != PartnerSetup.partner)
        {
            Auth.currentAuth = null;
            Auth.isReady = false;
            var authInfo = Auth.GetAuthorizationInfo();
            // Only PartnerKind.Cheats has a case. Any other kind logs an error and keeps the
            // current service, whose timeout is then used for the second wait.
            SwitchPaymentSystem(authInfo.GetPartnerKind());
            authTimeout = new RealTimer(The.paymentService.GetAuthTimeout());
            while (!authTimeout.IsEnded() && Auth.currentAuth == null && !Auth.isReady)
            {
                yield return null;
            }
        }

        // After the waits, a missing auth result counts as a failure only when auth is enabled.
        // The failure is reported, Auth is marked ready and a warning statistic is logged, and
        // startup still continues below.
        if (Auth.currentAuth == null && Auth.IsAuthEnabled())
        {
            Debug.Log(Localization.Get("ServerAuthorizationFailed"));
            IntegrationCallbacks.OnConnectionFailed("Failed to authorize");
            Auth.SetReady();
            
            StatisticCollector.Error(LogType.Warning, "FailedToAuthorize");
        }

        // Runs whether or not authorization succeeded. Friends are requested only when it did and
        // the platform supports them.
        Wealth.OnAuthorized();
        if (Auth.IsAuthorized() && Friends.IsFriendsSupported())
        {
            Friends.StartFriendsRequest();
        }

        if (The.gameKind == GameKind.Campaign)
        {
            OnlineSaves.Init();
        }
        if (Auth.loginData != null)
        {
            // The bonuses are granted only where the wealth is local (as ApplyBonusOnStartup
            // pays); where the server keeps it, the server hands out its own bonuses with the
            // sign-in, and they are shown here.
            if (PartnerSetup.currentPartnerConfig.localWealth)
            {
                BonusSetup.GrantRegistrationBonusIfAvailable();
                BonusSetup.GrantChainedBonusIfAvailable();
            }
            else
            {
                ShowGiftsAndBonusesPopup();
            }
        }
    }

    /// <summary>
    /// Replaces the payment service component on instance's object, so instance must exist.
    /// Object.Destroy takes effect at the end of the frame, while the new service is assigned at
    /// once.
    /// </summary>
    public static void SwitchPaymentSystem(PartnerKind partnerKind)
    {
        Debug.Log("Switching payment system to: " + partnerKind);
        switch (partnerKind)
        {
            case PartnerKind.Cheats:
                {
                    UnityEngine.Object.Destroy(The.paymentService);
                    PartnerSetup.SetPartner(PartnerKind.Cheats);
                    The.paymentService = instance.gameObject.AddComponent<CheatsPaymentService>();
                    The.paymentService.Init(string.Empty);
                    break;
                }
            default:
            {
                Debug.LogError("!!!!!!!!!!PartnerKind: " + partnerKind + " does not exists!");
                break;
            }
        }
    }

    /// <summary>
    /// Stopping before starting keeps a single ping loop. Name-based StopCoroutine affects only
    /// coroutines started by name, as this one is.
    /// </summary>
    public static void OnAuthorizationSuccessSaveReady()
    {
        instance.StopCoroutine("PingCoroutine");
        instance.StartCoroutine("PingCoroutine");
    }

    public static void NotifyWhenLivesFull(bool onlyWhenEmpty)
    {
        if (Payments.PaymentServiceExists())
        {
            The.paymentService.NotifyWhenLivesFull(onlyWhenEmpty);
        }
    }

    public static bool EnabledLeaderboards()
    {
        if (!Payments.PaymentServiceExists())
        {
            return false;
        }
        return The.paymentService.EnabledLeaderboards();
    }

    public static void ShowLeaderboard(Campaign campaign, int levelIndex)
    {
        Debug.Log("showing eleaderboard for:" + campaign + " " + levelIndex);
        // This method and ReportCampaignCompleted need The.paymentService to be set already; they
        // do no existence check of their own.
        The.paymentService.ShowLeaderboard(campaign, levelIndex);
    }

    public static void ReportCampaignCompleted(Campaign campaign)
    {
        The.paymentService.ReportCampaignCompleted(campaign);
    }

    /// <summary>
    /// Each cycle waits 1 s, sends a ping, waits until its response is handled, then waits 20 s, or
    /// 120 s in light mode. A normal cycle therefore takes about 21 s plus the request time.
    /// </summary>
    public IEnumerator PingCoroutine()
    {
        Timer lightModetimer = null;
        while (true)
        {
            yield return new WaitForSeconds(1);
            var request = PingRequest.GetPingRequest();
            // StartCoroutine here resolves to the static method below, so the request runs on
            // instance and this yield waits for it to finish.
            yield return StartCoroutine(Server.instance.SendPostRequestCoroutine(request, (response) =>
            {
                try
                {
                    if (string.IsNullOrEmpty(response.www.ResponseText()))
                    {
                        return;
                    }
                    var ping = WWWRequestEncoder.DecodeResponse<PingResponse>(response, PingResponse.Deserialize);
                    if (ping != null)
                    {
                        if (ping.bonuses != null && ping.bonuses.Count > 0)
                        {
                            // Server bonuses are appended to the login data's list, which must
                            // therefore exist, before the popup shows them.
                            Auth.loginData.bonuses.AddRange(ping.bonuses);
                            ShowGiftsAndBonusesPopup();
                        }
                        if (ping.sl != 0)
                        {
                            StatisticsSetup.levelOfStatistic = ping.sl;

                            // Level 10 also switches on logging of every HTTP request with verbose
                            // output.
                            if (ping.sl == 10)
                            {
                                HTTP.Request.LogAllRequests = true;
                                HTTP.Request.VerboseLogging = true;
                            }
                        }

                        if (ping.gifts != null && ping.gifts.Count > 0)
                        {
                            // Each gift is processed by the payment service first, and then the
                            // whole list goes to Friends.
                            foreach (var giftResponse in ping.gifts)
                            {
                                The.paymentService.ProcessGift(giftResponse);
                            }
                            Friends.AddGifts(ping.gifts);
                        }
                    }
                }
                catch(ErrorException e)
                {
                    // Only ServerOverloaded starts light mode, with a fresh Timer of 600. Every
                    // error is swallowed so that one bad response never ends the loop.
                    if(e.error == "ServerOverloaded")
                    {
                        Debug.Log("LightMode active");
                        lightMode = true;
                        lightModetimer = new Timer(600f);
                    }
                    //swallow
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    //swallow
                }
            }));
            if (lightMode)
            {
                // When light mode ends, the normal 20 s wait is used straight away. A restarted loop
                // has no timer of its own, so it ends light mode at once.
                if (lightModetimer == null || lightModetimer.IsEnded())
                {
                    Debug.Log("LightMode inactive");
                    lightMode = false;
                    yield return new WaitForSeconds(20);
                }
                else
                {
                    yield return new WaitForSeconds(120);
                }
            }
            else
            {
                yield return new WaitForSeconds(20);
            }
        }
    }

    /// <summary>
    /// Hides MonoBehaviour.StartCoroutine with a static version so static code can start coroutines
    /// on instance. It logs and returns null when no instance exists yet.
    /// </summary>
    public static new Coroutine StartCoroutine(IEnumerator routine)
    {
        if (instance == null)
        {
            Debug.LogError("no instance found for starting couroutine!");
            return null;
        }
        return ((MonoBehaviour)instance).StartCoroutine(routine);
    }

    public void Update()
    {
        Wealth.CheckCurrentIncome();
        Notifications.RemoveAllLocalNotifications();
    }




    public static bool CanStartCoroutine() { return instance != null; }

    public static void ActivateGiftCard(string value)
    {
        Debug.LogError("Activating giftcard:" + value);
    }

    /// <summary>
    /// Init checks this callback only on its first call, so a later null is only logged here.
    /// </summary>
    public static void ShowGiftsAndBonusesPopup()
    {
        if (IntegrationCallbacks.ShowGiftsAndBonusesPopup != null)
        {
            IntegrationCallbacks.ShowGiftsAndBonusesPopup();
        }
        else
        {
            Debug.LogError("GuiCallbacks.ShowGiftsAndBonusesPopup not set");
        }
    }

    /// <summary>
    /// Rubies are spent first, and gold is added only if Consume succeeds. Gold is rubyCount times
    /// RubiesToGoldRatio: 5 rubies at a ratio of 10 give 50 gold. A zero or negative count returns
    /// false with nothing spent.
    /// </summary>
    public static bool ConvertRubies(int rubyCount)
    {
        if ((rubyCount > 0) && Wealth.Consume(WealthType.RUBIES, rubyCount, TransactionType.ConvertRubies))
        {
            ProgressLogic.AddGold(rubyCount * RubySetup.RubiesToGoldRatio);
            Saves.SaveProgressToServer();
            return true;
        }
        return false;
    }

    public static bool ConvertRubiesToGold(GoldPack goldKey)
    {
        GoldPackConfig goldPack;
        // An unknown pack returns false before any rubies are spent; otherwise the pack's ruby
        // price buys its gold amount.
        if (RubySetup.GoldExchangeRatesDict.TryGetValue(goldKey, out goldPack)
            && Wealth.Consume(WealthType.RUBIES, goldPack.Ruby, TransactionType.ConvertRubiesWithBonus))
        {
            ProgressLogic.AddGold(goldPack.Gold);
            Saves.SaveProgressToServer();
            return true;
        }
        return false;
    }

    public static bool ConvertRubiestoStarsWithBonus(int starKey)
    {
        int rubyAmount;
        // starKey serves both as the price lookup and as the number of stars assigned.
        if (RubySetup.StarsExchangeRatesDict.TryGetValue(starKey, out rubyAmount)
            && Wealth.Consume(WealthType.RUBIES, rubyAmount, TransactionType.PurchaseStars))
        {
            ProgressLogic.AssignBoughtStars(starKey);
            Saves.SaveProgressToServer();
            return true;
        }
        return false;
    }

    public static bool ConvertRubiesToStars(int rubyCount)
    {
        if ((rubyCount > 0) && Wealth.Consume(WealthType.RUBIES, rubyCount, TransactionType.PurchaseStars))
        {
            // Integer division drops the remainder: 10 rubies at a ratio of 3 buy 3 stars, and all
            // 10 rubies are spent.
            ProgressLogic.AssignBoughtStars(rubyCount/RubySetup.StarToRubyRatio);
            Saves.SaveProgressToServer();
            return true;
        }
        return false;
    }
}
