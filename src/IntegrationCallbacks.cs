/*
 * Static, reassignable hooks through which the integration layer calls into the game.
 * OnRubiesChanged and OnFriendsReceived default to refreshing GUI resource listeners, and
 * ShowGiftsAndBonusesPopup defaults to GlobalLogic. Several other defaults only log an error
 * naming the hook, so that a missing assignment is easy to spot. Integration.Init throws if
 * OnRubiesChanged or ShowGiftsAndBonusesPopup is null.
 */
using System;
using Holoville.HOTween;
using UnityEngine;

public static class IntegrationCallbacks
{
	public static Action OnRubiesChanged = () => 
    {
        GuiBase.UpdateResourceListeners(ResourceType.Ruby, "Default IntegrationCallbacks.OnRubiesChanged");
    };

	public static Action ShowGiftsAndBonusesPopup = GlobalLogic.ShowGiftsAndBonusesPopup;

	/// <summary>
	/// The two merge-dialog hooks default to null, so callers must check them before invoking.
	/// </summary>
	public static Action<string, string, Action, Action> ShowMergeDialog = null;

	public static Action<string> UpdateMergeDialog = null;

	public static Action SyncAllLoginButtons = () => { Debug.LogError("SyncAllLoginButtons"); };

	public static Action<string> OnLoginFailed = (s) => { Debug.LogError("OnLoginFailed " + s); };

	public static Action<string> OnConnectionFailed = (s) => { Debug.LogError("OnConnectionFailed " + s); };

	public static Action OnLoadFromBackup = () => { Debug.LogError("OnLoadFromBackup"); };

    public static Action OnFriendsReceived = () =>
    {
        GuiBase.UpdateResourceListeners(ResourceType.Friends, "Default IntegrationCallbacks.OnFriendsReceived");
    };

    public static Action OnPaymentSystemInit = () => { Debug.LogError("OnPaymentSystemInit"); };

    public static Action OnProgressReady = () => { Debug.LogError("OnProgressReady"); };

    public static Action<PopupKind> ShowPopup = (kind) => { Debug.LogError("ShowPopup " + kind); };

    public static Action OnLiveGained = () => {  };
}
