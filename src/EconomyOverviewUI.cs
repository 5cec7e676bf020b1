/*
 * Builds a three-column balance table that compares each budget category's total for last week
 * with its total for the current week, and fills in both week totals and a projected cash figure.
 * BeginSession stores the caller's context and close callback, then calls UpdateBalance.
 * UpdateBalance clears the three column containers and recreates one Text per category in each, so
 * the rows line up only because they are added to all three parents in the same order. Closing
 * invokes the stored callback and drops the session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EconomyOverviewUI : MonoBehaviour {
    private Session session;

    [SerializeField]
    private Font defaultFontUsed;
    [SerializeField]
    private int defaultFontSize = 20;
    [SerializeField]
    private Color defaultFontColor = Color.black;

    [SerializeField]
    private Color neutralResultColor = Color.white;
    [SerializeField]
    private Color positiveResultColor = Color.green;
    [SerializeField]
    private Color negativeResultColor = Color.red;


    [SerializeField]
    private RectTransform categoriesParent;
    [SerializeField]
    private RectTransform lastWeekParent;
    [SerializeField]
    private RectTransform currentWeekParent;
    [SerializeField]
    private Text lastWeekSumField;
    [SerializeField]
    private Text currentWeekSumField;
    [SerializeField]
    private Text cashField;

    // Use this for initialization
    void Start() {

    }

    /// <summary>
    /// Clones the prefab and activates the copy, so an inactive template still yields a visible
    /// item; it also restores the prefab's name, so the copy lacks Unity's "(Clone)" suffix.
    /// </summary>
    private RectTransform InstantiateBudgetItem(RectTransform prefab) {
        RectTransform rect = Instantiate(prefab);
        rect.gameObject.SetActive(true);
        rect.name = prefab.name;
        return rect;
    }

    /// <summary>
    /// Scales each channel to 0–255, truncates it and writes it as two lowercase hex digits,
    /// dropping alpha; green (0,1,0) gives "00ff00" and a channel of 0.5 gives "7f".
    /// </summary>
    private string ColorToHex(Color color) {
        return ((int)(color.r*255)).ToString("x2")+((int)(color.g * 255)).ToString("x2")+ ((int)(color.b * 255)).ToString("x2");
    }

    /// <summary>
    /// Zero is shown as a plain dash; any other value is wrapped in a rich-text color tag, so -5
    /// with the default red becomes &lt;color=#ff0000&gt;-5&lt;/color&gt;.
    /// </summary>
    private string StringifyInt(int value) {
        if (value == 0)
            return "-";
        return "<color=#"+ColorToHex(value<0?negativeResultColor:positiveResultColor)+">"+ value + "</color>";
    }

    public void UpdateBalance() {
        // Destroy only takes effect at the end of the frame, so each loop is followed by
        // DetachChildren to take the old rows out of the hierarchy at once.
        for (int i = 0; i < categoriesParent.childCount; i++) {
            Destroy(categoriesParent.GetChild(i).gameObject);
        }
        categoriesParent.DetachChildren();
        for (int i = 0; i < lastWeekParent.childCount; i++) {
            Destroy(lastWeekParent.GetChild(i).gameObject);
        }
        lastWeekParent.DetachChildren();
        for (int i = 0; i < currentWeekParent.childCount; i++) {
            Destroy(currentWeekParent.GetChild(i).gameObject);
        }
        currentWeekParent.DetachChildren();

        // Inner join on category key; each row holds the key, the summed last-week amounts and the
        // summed current amounts.
        BalanceRow<string, int, int>[] sortedBalance = Player.Instance.economy.PlayerBudget.budgetItems.Join(Player.Instance.economy.LastWeekBudget.budgetItems, cat=>cat.Key, pCat=>pCat.Key, (cat,pCat)=>new BalanceRow<string, int, int>(cat.Key,pCat.Value.Sum(v=>v.amount),cat.Value.Sum(v => v.amount))).ToArray();
        // Categories found only in the current budget get a last-week total of 0, and the next
        // query does the reverse.
        IEnumerable<BalanceRow<string, int, int>> insertedA = Player.Instance.economy.PlayerBudget.budgetItems.Where(c => sortedBalance.Any(f => f.key.Equals(c.Key)) == false).Select(c => new BalanceRow<string, int, int>(c.Key, 0, c.Value.Sum(v => v.amount)));
        IEnumerable<BalanceRow<string, int, int>> insertedB = Player.Instance.economy.LastWeekBudget.budgetItems.Where(p => sortedBalance.Any(f => f.key.Equals(p.Key)) == false).Select(p => new BalanceRow<string, int, int>(p.Key, p.Value.Sum(v => v.amount), 0));
        // Together these form a full outer join: matched rows come first, then current-only rows,
        // then last-week-only rows.
        sortedBalance = sortedBalance.Concat(insertedA).Concat(insertedB).ToArray();
        int lastWeekTotal = 0;
        int currentWeekTotal = 0;
        foreach (BalanceRow<string, int, int> d in sortedBalance) {
            // A negative current total is shown and counted as 0, so -30 displays "-" and adds
            // nothing to the total; last-week totals are not clamped.
            int sum = (d.sum < 0) ? 0 : d.sum;
            lastWeekTotal += d.lastSum;
            currentWeekTotal += sum;
            GameObject item1 = new GameObject(d.key, typeof(RectTransform));
            item1.transform.SetParent(categoriesParent, false);
            Text col1 = item1.AddComponent<Text>();
            col1.font = defaultFontUsed;
            col1.fontSize = defaultFontSize;
            col1.color = defaultFontColor;
            col1.text = d.key;

            GameObject item2 = new GameObject("LastWeekItem", typeof(RectTransform));
            item2.transform.SetParent(lastWeekParent, false);
            Text col2 = item2.AddComponent<Text>();
            col2.font = defaultFontUsed;
            col2.fontSize = defaultFontSize;
            col2.color = defaultFontColor;
            col2.text = StringifyInt(d.lastSum);
            col2.fontStyle = FontStyle.Bold;

            GameObject item3 = new GameObject("CurrentWeekItem", typeof(RectTransform));
            item3.transform.SetParent(currentWeekParent, false);
            Text col3 = item3.AddComponent<Text>();
            col3.font = defaultFontUsed;
            col3.fontSize = defaultFontSize;
            col3.color = defaultFontColor;
            col3.text = StringifyInt(sum);
            col3.fontStyle = FontStyle.Bold;

        }
        lastWeekSumField.text = StringifyInt(lastWeekTotal);
        currentWeekSumField.text = StringifyInt(currentWeekTotal);
        // Projected cash is the current money plus this week's clamped total; money 200 and a
        // total of 50 show 250.
        cashField.text = StringifyInt(Player.Instance.economy.money + currentWeekTotal);
    }

    /// <summary>
    /// Replaces any earlier session before refreshing the table.
    /// </summary>
    internal void BeginSession(AgentInteractionContext iContext, InteractableRegister register, Action onFinished) {
        session = new Session {
            agentContext = iContext,
            register = register,
            onFinished = onFinished
        };
        UpdateBalance();
    }

    private void OnCloseButtonPressed() {
        session.onFinished();
        session = null;
    }

    private void OnClickOutsideUI() {
        OnCloseButtonPressed();
    }

    private class Session {
        public InteractableRegister register;
        public AgentInteractionContext agentContext;
        public Action onFinished;
    }
}
