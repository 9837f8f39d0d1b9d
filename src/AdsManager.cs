/*
 * Decides which ad, if any, to show at two points in the game: the startup menu and the summary
 * screen. Callers first call IncrementPlacementView to count a visit, then ShowAd. ShowAd reads
 * that count together with per-type frequencies and priorities from the balance data. Among the ad
 * types whose frequency divides the count, the one with the lowest priority number is handed to
 * the Fyber plugin. The view counts and the startup flag live in a lazily created singleton and
 * last only for the process.
 */
using Fyber;
using System.Collections.Generic;
using UnityEngine;

public class AdsManager
{
    public enum AdType
    {
        Video,
        Interstital
    }

    public enum Placement
    {
        Startup,
        Summary
    }

    /// <summary>
    /// The instance is created on first access to Instance, with no locking.
    /// </summary>
    static private AdsManager _instance;
    static public AdsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdsManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Views per placement since launch. A placement gets its entry on its first
    /// IncrementPlacementView call.
    /// </summary>
    private Dictionary<Placement, int> _placementViews = new Dictionary<Placement, int>();

    /// <summary>
    /// Set whenever any ad is shown, whatever the placement. Once it is true, the startup placement
    /// shows nothing more for the life of the instance.
    /// </summary>
    private bool _startupAdShown;

    /// <summary>
    /// Counts one visit and, if video ads are enabled for this placement (frequency above 0) but
    /// none is preloaded, asks Fyber to load one so it can be ready at a later view.
    /// </summary>
    public void IncrementPlacementView(Placement placement)
    {
        if (!_placementViews.ContainsKey(placement))
        {
            _placementViews[placement] = 0;
        }
        _placementViews[placement]++;
        if (!IsVideoAdAvailable() && GetAdFrequency(placement, AdType.Video) > 0)
        {
            FyberAdsPlugin.Instance.RequestVideoAd(GetFyberPlacement(placement));
        }
    }

    /// <summary>
    /// Collects every ad type that is due at the current view count, keyed by its priority, and
    /// shows the lowest key. For example, with count 6, video frequency 3 and interstitial
    /// frequency 2, both are due; if video priority is 1 and interstitial priority is 2, the video
    /// is chosen if it is preloaded.
    /// </summary>
    public void ShowAd(Placement placement)
    {
        Dictionary<int, AdType> toShow = new Dictionary<int, AdType>();
        foreach (AdType adType in System.Enum.GetValues(typeof(AdType)))
        {
            int frequency = GetAdFrequency(placement, adType);
            // A frequency of 0 or less disables the type. Otherwise the ad is due on every Nth
            // view, where N is the frequency.
            bool show = frequency > 0 && _placementViews[placement] % frequency == 0;
            Debug.LogError("placement=" + placement + ",type=" + adType + ",frequency: " + frequency + ",count=" + _placementViews[placement] + ",show=" + show);
            if (show && adType == AdType.Video)
            {
                show = IsVideoAdAvailable();
            }

            if (show)
            {
                // Equal priorities share one key, so the type enumerated later (Interstital)
                // replaces the earlier one.
                toShow[GetAdPriority(adType)] = adType;
            }
        }

        List<int> keys = new List<int>(toShow.Keys);
        // Sorting ascending makes keys[0] the smallest number, which is the highest priority.
        keys.Sort();
        if (keys.Count > 0)
        {
            ShowAd(placement, toShow[keys[0]]);
        }
    }

    public string GetPlacementString(Placement placement)
    {
        string result = "Default";
        switch (placement)
        {
            case Placement.Startup:
                result = "MainMenu";
                break;
            case Placement.Summary:
                result = "Summary";
                break;
        }
        return result;
    }

    private int GetPlacementCount(Placement placement)
    {
        if (placement == Placement.Startup)
        {
            return UserInterface.Instance.StartupCount;
        }
        return _placementViews[placement];
    }

    private void SetPlacementCount(Placement placement, int value)
    {
        if (!_placementViews.ContainsKey(placement))
        {
            _placementViews[placement] = 0;
        }
        _placementViews[placement] = value;
    }

    private bool IsVideoAdAvailable()
    {
        return FyberAdsPlugin.Instance.IsVideoAdPreloaded();
    }

    /// <summary>
    /// Final gate before display. Startup needs the tutorial finished and no earlier ad shown in
    /// this instance. Both placements are skipped while the VIP pack is active.
    /// </summary>
    private void ShowAd(Placement placement, AdType adType)
    {
        if (((placement == Placement.Startup && !_startupAdShown && UserInterface.Instance.IsTutorialFinished && !UserInterface.Instance.IsVipPackActive()) ||
             (placement != Placement.Startup && !UserInterface.Instance.IsVipPackActive())))
        {
            _startupAdShown = true;
            if (adType == AdType.Interstital)
            {
                FyberAdsPlugin.Instance.ShowInterstitial(GetFyberPlacement(placement));
            }
            else if (adType == AdType.Video)
            {
                FyberAdsPlugin.Instance.ShowVideoAd(GetFyberPlacement(placement));
            }
        }
    }

    /// <summary>
    /// Placement names passed to the Fyber plugin. These differ from the names returned by
    /// GetPlacementString.
    /// </summary>
    private string GetFyberPlacement(Placement placement)
    {
        string result = "Default";
        switch (placement)
        {
            case Placement.Startup:
                result = "mainMenu";
                break;
            case Placement.Summary:
                result = "summaryScreen";
                break;
        }
        return result;
    }

    /// <summary>
    /// Reads the per-placement, per-type frequency from the balance data. Combinations not covered
    /// here return 0, which disables that ad.
    /// </summary>
    private int GetAdFrequency(Placement placement, AdType adType)
    {
        int frequency = 0;
        Balance balance = BalanceInterface.Instance.GetBalance();
        if (adType == AdType.Interstital)
        {
            switch (placement)
            {
                case Placement.Startup:
                    frequency = balance.AdInterstitialStartupFrequency;
                    break;
                case Placement.Summary:
                    frequency = balance.AdInterstitialSummaryFrequency;
                    break;
            }
        }
        else if (adType == AdType.Video)
        {
            switch (placement)
            {
                case Placement.Startup:
                    frequency = balance.AdVideoStartupFrequency;
                    break;
                case Placement.Summary:
                    frequency = balance.AdVideoSummaryFrequency;
                    break;
            }
        }
        return frequency;
    }

    /// <summary>
    /// Reads the per-type priority from the balance data, where smaller means preferred. An unknown
    /// type gets int.MaxValue so it always loses.
    /// </summary>
    private int GetAdPriority(AdType adType)
    {
        int result = int.MaxValue;
        switch(adType)
        {
            case AdType.Interstital:
                result = BalanceInterface.Instance.GetBalance().AdInterstitialPriority;
                break;
            case AdType.Video:
                result = BalanceInterface.Instance.GetBalance().AdVideoPriority;
                break;
        }
        return result;
    }
}
