/*
 * Shows the daily reward menu and pays out rewards that step through five tiers. The static
 * TryShow checks server-synchronized time to decide whether a reward is due. When it is,
 * ShowWindow advances LastDailyRewardIndex, stamps the claim time, reschedules the local push
 * notification, stores the close callback on the registered menu instance and switches to this
 * menu. OnLoad then reads the advanced index to set the progress bar and lay out the items. The
 * claim button adds the counts for that same index to the player's stocks, then calls the stored
 * callback or returns to MainMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardMenu : BfSoloMenu
{
    /// <summary>
    /// Set by ShowWindow on the registered menu instance before the menu opens. When it is null,
    /// claiming falls back to switching to MainMenu.
    /// </summary>
    ActionDelegate onClose = null;
    public GameObject Background;
    public GameTimerProgress ProgressBar;
    public DailyRewardItem ContinuesItem;
    public DailyRewardItem LifesItem;
    public DailyRewardItem TimeFreezerItem;
    public Button ClaimButton;
    public tk2dTextMesh TitleText;
    public tk2dTextMesh DescriptionText;

    public override void Initialize()
    {
        base.Initialize();
        FontReplace.Replace(TitleText);
    }

    public override void OnLoad()
    {
        base.OnLoad();
        // ShowWindow has already advanced the index, so it names the day being rewarded now; for
        // example, index 2 sets the bar to 0.59.
        ProgressBar.SetPercent(GetProgressPercentForDay(UserInterface.Instance.LastDailyRewardIndex));
        InitializeItems();
    }

    public override void AfterTranslation(Language language, bool firstTime)
    {
        DescriptionText.Commit();
        // Commit runs first so the wrap measures the current translated text. Lines are wrapped to
        // 80% of the background width.
        TextHelper.WrapLines(DescriptionText, 0.8f * PositionHelper.GetSize(Background.gameObject).x, 25, 0.25f);
    }

    public override void OnMenuEvent(MenuElement element, MenuEvent evt)
    {
        // Only the released click of the claim button grants anything; other elements and events
        // are ignored.
        if (element == ClaimButton && evt.Type == MenuEventType.Special && evt.SpecialValue == ProcedurallyAnimatedButton.BUTTON_CLICK_RELEASED)
        {
            AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.DailyRewardClaimed, 1);

            int continues;
            int lifes;
            int timeFreezers;
            // The counts are read with the same index OnLoad displayed, so the granted amounts
            // match the shown ones as long as the index has not changed since the menu opened.
            GetRewardCount(UserInterface.Instance.LastDailyRewardIndex, out continues, out lifes, out timeFreezers);

            UserInterface.Instance.Continues += continues;
            UserInterface.Instance.Lifes.IncreaseLives(lifes);
            UserInterface.Instance.TimeFreezers += timeFreezers;

            SwrveManager.ReportEvent(SwrveManager.Events.DailyRewardClaimDay, new Dictionary<string, string> { { "day", UserInterface.Instance.LastDailyRewardIndex.ToString() } });

            if (onClose != null)
                onClose();
            else
                BfSoloMenuHelper.ChangeMenuWithStandardAnimation("MainMenu");
        }
    }

    /// <summary>
    /// Returns true after opening the menu and false when nothing is due. Nothing is shown until
    /// time is synchronized and the tutorial is finished.
    /// </summary>
    public static bool TryShow(ActionDelegate onClose = null)
    {
        Debug.LogError(UserInterface.Instance.IsTutorialFinished);
        if (!ServerScheduler.Instance.IsTimeSynchronized())
            return false;
        if (!UserInterface.Instance.IsTutorialFinished)
            return false;

        // -1 means there is no current streak. ShowWindow increments it to 0, which is the first
        // reward day.
        if (UserInterface.Instance.LastDailyRewardIndex == -1)
        {
            ShowWindow(onClose);
            return true;
        }

        // Elapsed seconds between the synchronized clock and the time stamped by the last
        // ShowWindow.
        float timeFromLast = (float)ServerScheduler.Instance.GetSynchronizedTime().Subtract(UserInterface.Instance.LastDailyRewardClaimTime).TotalSeconds;
        Debug.LogError(timeFromLast);
        // More than twice the refresh time breaks the streak, and the index is reset so that day 0
        // is shown again. With a refresh time of 86400 s: 200000 s elapsed resets the streak,
        // 100000 s moves to the next day, and 50000 s shows nothing.
        if (timeFromLast > 2 * BalanceInterface.Instance.GetBalance().DailyRewardRefreshTime)
        {
            UserInterface.Instance.LastDailyRewardIndex = -1;
            ShowWindow(onClose);
            return true;
        }

        if (timeFromLast > BalanceInterface.Instance.GetBalance().DailyRewardRefreshTime)
        {
            ShowWindow(onClose);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Cancels the pending reward notification identified by the fixed key and value, then
    /// schedules a new one that many refresh seconds ahead. The same key and value are stored in
    /// its data so the next call can cancel it.
    /// </summary>
    public static void UpdatePushSchedule()
    {
        Hashtable data = new Hashtable();
        string key = "DAILY_REWARD_KEY";
        string value = "DAILY_REWARD_VALUE";
        data[key] = value;
        PushNotificationManager.Instance.CancelScheduledNotification(key, value);
        // Uses the local device clock, while TryShow measures intervals with synchronized server
        // time.
        System.DateTime date = System.DateTime.Now.AddSeconds(BalanceInterface.Instance.GetBalance().DailyRewardRefreshTime);
        PushNotificationManager.Instance.ScheduleLocalNotification(date, LanguageManager.Instance.Text[1], LanguageManager.Instance.Text[86], data);
    }

    /// <summary>
    /// The index advance and the claim time are set here, when the window opens, not when the claim
    /// button is pressed. The callback is stored on the instance registered as DailyRewardMenu
    /// before the switch, because that instance's OnMenuEvent reads it.
    /// </summary>
    static void ShowWindow(ActionDelegate onClose)
    {
        UserInterface.Instance.LastDailyRewardIndex++;
        UserInterface.Instance.LastDailyRewardClaimTime = ServerScheduler.Instance.GetSynchronizedTime();

        UpdatePushSchedule();

        (MainMenuManager.Instance.Menus["DailyRewardMenu"].EventCallback as DailyRewardMenu).onClose = onClose;
        BfSoloMenuHelper.ChangeMenuWithStandardAnimation("DailyRewardMenu");
    }

    /// <summary>
    /// Hides each item whose count is zero. The visible items are spread evenly across the
    /// background in the fixed order continues, lifes, time freezers.
    /// </summary>
    void InitializeItems()
    {
        List<DailyRewardItem> list = new List<DailyRewardItem>();

        int continues;
        int lifes;
        int timeFreezers;
        GetRewardCount(UserInterface.Instance.LastDailyRewardIndex, out continues, out lifes, out timeFreezers);

        if (continues == 0)
            ContinuesItem.gameObject.SetActive(false);
        else
        {
            ContinuesItem.gameObject.SetActive(true);
            ContinuesItem.Text.text = "+" + continues.ToString();
            list.Add(ContinuesItem);
        }

        if (lifes == 0)
            LifesItem.gameObject.SetActive(false);
        else
        {
            LifesItem.gameObject.SetActive(true);
            LifesItem.Text.text = "+" + lifes.ToString();
            list.Add(LifesItem);
        }

        if (timeFreezers == 0)
            TimeFreezerItem.gameObject.SetActive(false);
        else
        {
            TimeFreezerItem.gameObject.SetActive(true);
            TimeFreezerItem.Text.text = "+" + timeFreezers.ToString();
            list.Add(TimeFreezerItem);
        }

        for (int i = 0; i < list.Count; ++i)
        {
            // With n visible items, item i gets the horizontal proportion (i+1)/(n+1). Two items
            // get 1/3 and 2/3; three items get 1/4, 1/2 and 3/4.
            float prop = (i + 1.0f) / (list.Count + 1);
            PositionHelper.AdjustElement(list[i].gameObject, PositionHelper.Center, Background.gameObject, new Vector3(prop, 0.0f, 0.0f));
        }
    }

    /// <summary>
    /// Maps a day index to the balance values for days 1 to 5. Index 4 and above, and any negative
    /// index, use the day-5 values, so rewards stay at the last tier once a streak passes five
    /// days. The Anchors balance values fill timeFreezers.
    /// </summary>
    void GetRewardCount(int dayIndex, out int continues, out int lifes, out int timeFreezers)
    {
        continues = 0;
        lifes = 0;
        timeFreezers = 0;

        switch (dayIndex)
        {
            case 0:
                continues = BalanceInterface.Instance.GetBalance().DailyRewardDay1Continues;
                lifes = BalanceInterface.Instance.GetBalance().DailyRewardDay1Lives;
                timeFreezers = BalanceInterface.Instance.GetBalance().DailyRewardDay1Anchors;
                break;
            case 1:
                continues = BalanceInterface.Instance.GetBalance().DailyRewardDay2Continues;
                lifes = BalanceInterface.Instance.GetBalance().DailyRewardDay2Lives;
                timeFreezers = BalanceInterface.Instance.GetBalance().DailyRewardDay2Anchors;
                break;
            case 2:
                continues = BalanceInterface.Instance.GetBalance().DailyRewardDay3Continues;
                lifes = BalanceInterface.Instance.GetBalance().DailyRewardDay3Lives;
                timeFreezers = BalanceInterface.Instance.GetBalance().DailyRewardDay3Anchors;
                break;
            case 3:
                continues = BalanceInterface.Instance.GetBalance().DailyRewardDay4Continues;
                lifes = BalanceInterface.Instance.GetBalance().DailyRewardDay4Lives;
                timeFreezers = BalanceInterface.Instance.GetBalance().DailyRewardDay4Anchors;
                break;
            default:
                continues = BalanceInterface.Instance.GetBalance().DailyRewardDay5Continues;
                lifes = BalanceInterface.Instance.GetBalance().DailyRewardDay5Lives;
                timeFreezers = BalanceInterface.Instance.GetBalance().DailyRewardDay5Anchors;
                break;
        }
    }

    /// <summary>
    /// Uses the same indexing as GetRewardCount. Indices 0 to 3 return fixed fractions of the bar;
    /// any other index fills it to 1.0.
    /// </summary>
    float GetProgressPercentForDay(int dayIndex)
    {
        switch (dayIndex)
        {
            case 0:
                return 0.205f;
            case 1:
                return 0.395f;
            case 2:
                return 0.59f;
            case 3:
                return 0.783f;
            default:
                return 1.0f;
        }
    }
}
