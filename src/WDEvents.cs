/*
 * Static event hub. Listeners subscribe to the public static fields, and game code raises tile,
 * tutorial, coin and level events through ExecuteAction, which invokes a delegate only when it has
 * subscribers.
 */
using System;
using UnityEngine;

public class WDEvents : MonoBehaviour
{
    public static Action<DraggableTileMove> onTileSelected;
    public static Action<DraggableTileMove> onTilePlacedCorrectly;
    public static Action<DraggableTileMove> onTilePlacedIncorrectly;
    public static Action<DraggableTileMove> onTileRevert;
    public static Action<eTutorialState> onTutorialStateChanged;
    public static Action<int> onCoinsUpdated;
    public static Action<int> onLevelUnlockedTest;
    public static Action onCoinReachesWallet;

    #region Helpers
    /// <summary>
    /// The null check skips the call when nobody has subscribed, avoiding a NullReferenceException.
    /// </summary>
    public static void ExecuteAction(Action<DraggableTileMove> action, DraggableTileMove value)
    {
        if (action != null) action(value);
    }

    public static void ExecuteAction(Action<eTutorialState> action, eTutorialState value)
    {
        if (action != null) action(value);
    }

    public static void ExecuteAction(Action<int> action, int value)
    {
        if (action != null) action(value);
    }

    public static void ExecuteAction(Action action)
    {
        if (action != null) action();
    }

    /// <summary>
    /// Drops the subscribers of seven of the eight events at once, so their listeners must
    /// subscribe again afterwards.
    /// </summary>
    public static void ClearAllEvents()
    {
        onTileSelected = null;
        onTilePlacedCorrectly = null;
        onTilePlacedIncorrectly = null;
        onTileRevert = null;
        onTutorialStateChanged = null;
        onCoinsUpdated = null;
        onLevelUnlockedTest = null;
    }
    #endregion
}
