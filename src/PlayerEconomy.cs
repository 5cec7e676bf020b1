/*
 * Tracks the player's money and pending transactions. The balance lives in PlayerData's observable
 * money value, whose changes are forwarded to OnMoneyChange once Start has run. AddTransaction
 * only records entries in the current PlayerBalance and leaves money unchanged. FlushBalance or
 * FlushFresh later credits those entries and moves that balance into LastWeekBudget.
 */
using System;
using System.Linq;
using UnityEngine;
using Events = UnityEngine.Events;
using Collections = System.Collections.Generic;

public class MoneyChangeEvent : Events.UnityEvent<int>
{
}

[AddComponentMenu ("")]
public class PlayerEconomy : MonoBehaviour {

    [Translateable]
    public string PaintingsSalesCategoryName = "Sales";

	public int money
	{
		get
		{
			return playerData.money.Value;
		}
		set
		{
            playerData.money.Value = value;
		}
	}
	public readonly Events.UnityEvent<int> OnMoneyChange = new MoneyChangeEvent();
	public PlayerBalance PlayerBudget{ get { return playerBudget; } }
	public PlayerBalance LastWeekBudget { get; private set;}
	public int paintingsSold { get; private set; }
	/// <summary>
	/// This is a float division: with no sales it is 0/0, which gives NaN.
	/// </summary>
	public float averagePaintingPrice { get { return (float)totalPaintingSoldValue/ paintingsSold; } }
	private int totalPaintingSoldValue;
	public int StartMoney { get { return startMoney; } }

	private PlayerData playerData;
	private PlayerBalance playerBudget = new PlayerBalance();
	[SerializeField][TweakableField] private int startMoney = 300;

    public PlayerEconomy()
    {
        paintingsSold = 0;
        totalPaintingSoldValue = 0;
        LastWeekBudget = new PlayerBalance();
    }

	private void Start()
	{
		playerData = GetComponent<PlayerData>();
		money = startMoney;
		playerData.money.AddListener(OnMoneyChange.Invoke);
	}

	public void AddTransaction(int money, string category, string name)
	{
		// Only exact matches of the sales category count toward paintingsSold and the average
		// price.
		if (category.Equals(PaintingsSalesCategoryName))
		{
			paintingsSold++;
			totalPaintingSoldValue += money;
		}
		
		playerBudget.AddBalanceItem(category, name, money);
	}

	public void FlushBalance()
	{
		// Sums every entry in every category; for example, Sales 120 and 80 plus Other -50 adds
		// 150.
		this.money += playerBudget.budgetItems.SelectMany(arr => arr.Value, (arr, v) => v.amount).Sum();
		LastWeekBudget = playerBudget;
		playerBudget = new PlayerBalance();
	}

	public void FlushFresh()
	{
        // Only sales are credited here; entries in other categories move to LastWeekBudget without
        // changing money.
        if (playerBudget.budgetItems.ContainsKey(PaintingsSalesCategoryName))
            this.money += playerBudget
                            .budgetItems[PaintingsSalesCategoryName]
                            .Select(arr => (arr).amount).Sum();

		LastWeekBudget = playerBudget;
		playerBudget = new PlayerBalance();
	}

	[Obsolete]
    public void AddDailyExpenses()
    {
        // Trace: a 315-second day gives 210, then 1, then 1.2, so rent becomes -157, because the
        // int cast drops the fraction of -157.2.
        float dayLengthInSeconds = DayCycle.instance.dayLengthInSeconds / 1.5f;
        float dailyCostCritic = dayLengthInSeconds / 210f;
        dailyCostCritic *= 1.2f;

        playerBudget.AddBalanceItem("Other", "Rent", (int)(-131f * dailyCostCritic));
        playerBudget.AddBalanceItem("Other", "Wine", (int)(- 54f * dailyCostCritic));
        playerBudget.AddBalanceItem("Other", "Baguettes", (int)(- 17f * dailyCostCritic));
    }

    public void AddDailyExpenses(PlayerExpense[] expenses)
    {
        foreach (var item in expenses)
        {
            // Each expense becomes its own category with its amount negated.
            playerBudget.AddBalanceItem(item.name, "n/a", -item.amount);
        }

        // An empty ledger from last week receives the same expenses, so it is not left without
        // entries.
        if (!LastWeekBudget.budgetItems.Any())
        {
            foreach (var item in expenses)
            {
                LastWeekBudget.AddBalanceItem(item.name, "n/a", -item.amount);
            }
        }
    }
}
