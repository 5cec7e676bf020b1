/*
 * Exercises the player economy: transactions by category, the weekly flush into money, the
 * end-of-day bills reached by sleeping, the register panel, and the store counters. Sleep clicks
 * the bed at a fixed screen point. It then steps up to 1200 frames, noting when time runs at 25
 * and every notification text shown, until normal speed returns after the sleep.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EconomyTests : EconomyActTest
{
    PlayerEconomy Economy => Player.Instance.economy;

    // Sleeps in the bed (a click on it) and returns once the speed is back to normal.
    void Sleep(HashSet<string> seen)
    {
        Do("mouse 1120 580", "down Fire1", "up Fire1");
        // The loop ends only when the fast-forward has been seen and the scale is back to 1, so it
        // does not return before the sleep has begun.
        for (int i = 0; i < 1200 && !(seen.Contains("slept") && Time.timeScale == 1); i++)
        {
            EngineHost.Step(1 / 60f);
            if (Time.timeScale == 25) seen.Add("slept");
            foreach (var t in UISystem.instance.speechManager.GetComponentsInChildren<Text>()) seen.Add(t.name + ": " + t.text);
        }
    }

    [Fact]
    public void SleepingThroughTheEveningBringsTheWarningThenTheBillsOfTheDay()
    {
        NewGame();
        var day = DayCycle.instance;
        // A new game always starts on this fixed date.
        Assert.Equal(new System.DateTime(1889, 3, 4), day.today);
        Economy.AddTransaction(40, Economy.PaintingsSalesCategoryName, "Sunset");
        Economy.AddTransaction(-30, "Upgrades", "Frame");
        // Deleted so that the evening's save can be checked by the file's existence.
        File.Delete(Player.SaveFilePath);
        var seen = new HashSet<string>();
        var before = day.currentDateTime;
        Sleep(seen);
        Assert.Contains("slept", seen);
        Assert.Equal(1f, Time.timeScale);
        // One sleep moves the clock forward by six to six and a half hours.
        Assert.InRange((day.currentDateTime - before).TotalHours, 6, 6.5);
        Assert.DoesNotContain("Content: Bills inbound!", seen);
        while (day.currentDateTime.Hour < 22 && day.currentDateTime.Hour > 6) Sleep(seen);

        // 19:00: saved, then warned; 21:00: the day's bills without the sales (the act's start
        // expenses 47 and the upgrade 30), everything flushed into money, the next expenses charged.
        Assert.Contains("Content: Bills inbound!", seen);
        Assert.Contains("Balance: -77", seen);
        // The register test shows 340 in cash with the 40 sale counted; taking off the 77 in bills
        // leaves 263.
        Assert.Contains("MoneyLeft: 263", seen);
        Assert.Equal(263, Economy.money);
        // After the flush the new week holds only the next day's 47 in expenses.
        Assert.Equal(-47, Economy.PlayerBudget.budgetItems.Sum(c => c.Value.Sum(i => i.amount)));
        Assert.True(File.Exists(Player.SaveFilePath));
        Assert.Contains("DAY ends!", log.ToString());
    }

    [Fact]
    public void TheRegisterShowsBothWeeksPerCategoryAndClosesByButtonOrAClickOutside()
    {
        NewGame();
        Economy.AddTransaction(40, Economy.PaintingsSalesCategoryName, "Sunset");
        // A click at this screen point opens the register, and viewing it unlocks an achievement.
        Do("mouse 1090 140", "down Fire1", "up Fire1");
        EngineHost.Run(4);
        var screen = Screen();
        Assert.True(Achieved(SteamIntegration.EconomyViewed));
        // Rows per category (this week's costs show as "-"), the sums and the cash with this week's total.
        foreach (var line in new[] { "text Rent: Rent", "text Sales: Sales", "text LastWeekItem: <color=#ff0000>-30</color>",
            "text CurrentWeekItem: <color=#00ff00>40</color>", "text LastWeekSum: <color=#ff0000>-47</color>",
            "text CurrentWeekSum: <color=#00ff00>40</color>", "text Cash: <color=#00ff00>340</color>" })
            Assert.Contains(line, screen);
        // The close button returns to the base panel at once, without stepping a frame.
        Do("click CloseButton");
        Assert.Equal(UISystem.Panel.BASE, UISystem.instance.panelStates);
        EngineHost.Run(0.5f);
        Do("mouse 1090 140", "down Fire1", "up Fire1");
        EngineHost.Run(2);
        Assert.Equal(UISystem.Panel.ECONOMY_OVERVIEW, UISystem.instance.panelStates);
        // A click away from the panel closes it as well.
        Do("mouse 1200 360", "down Fire1", "up Fire1");
        Assert.Equal(UISystem.Panel.BASE, UISystem.instance.panelStates);
    }

    [Fact]
    public void FlushFreshKeepsOnlyTheSalesMoneyAndStartsANewWeek()
    {
        // Runs on the booted menu, with no new game.
        Economy.AddTransaction(50, Economy.PaintingsSalesCategoryName, "Sunset");
        Economy.AddTransaction(-30, "Upgrades", "Frame");
        var week = Economy.PlayerBudget;
        Economy.FlushFresh();
        // Only the 50 in sales reaches the money; the 30 upgrade is not charged by the flush.
        Assert.Equal(350, Economy.money);
        // The current week's budget object itself becomes last week's.
        Assert.Same(week, Economy.LastWeekBudget);
        Assert.Empty(Economy.PlayerBudget.budgetItems);
    }

    [Fact]
    public void TheStoreCountersUnlockAtTenSoldAndTwentyRejections()
    {
        var steam = Player.Instance.steam;
        // Nine sales and nineteen rejections leave each counter one short of its threshold.
        for (int i = 0; i < 9; i++) steam.IncrementPaintingsSold();
        for (int i = 0; i < 19; i++) steam.IncrementRejections();
        Assert.False(Achieved(SteamIntegration.Sold10Paintings));
        Assert.False(Achieved(SteamIntegration.Reject20Bids));
        steam.IncrementPaintingsSold();
        steam.IncrementRejections();
        Assert.True(Achieved(SteamIntegration.Sold10Paintings));
        Assert.True(Achieved(SteamIntegration.Reject20Bids));
        Assert.True(steam.PaintingsSold(out int sold));
        Assert.Equal(10, sold);
    }
}
