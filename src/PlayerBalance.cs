/*
 * Groups balance entries under category names, and stamps each entry with the local time it was
 * created. PlayerEconomy keeps one of these per budget period.
 */
using Collections = System.Collections.Generic;
using System;

public class PlayerBalance
{
    public class BalanceItem
    {
        public string name;
        public int amount;
        public DateTime timeStamp = DateTime.Now;
    }
    
    public PlayerBalance(){
        budgetItems = new Collections.Dictionary<string, Collections.List<BalanceItem>>();
    }

    public Collections.Dictionary< string, Collections.List< BalanceItem > > budgetItems { get; private set; }

    public void AddBalanceItem(string category, string name, int amount)
    {
        // A category's list is created on first use; repeated names stay as separate entries in
        // insertion order.
        if(!budgetItems.ContainsKey(category))
        {
            budgetItems[category] = new Collections.List<BalanceItem>();
        }
        budgetItems[category].Add(new BalanceItem(){ name = name, amount = amount });
    }
}
