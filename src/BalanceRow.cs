/// <summary>
/// One row of the economy overview: a category key with last week's and this week's sums.
/// </summary>
public class BalanceRow<K, A, B>
{
    public K key;
    public A lastSum;
    public B sum;

    public BalanceRow(K key, A lastSum, B sum)
    {
        this.key = key;
        this.lastSum = lastSum;
        this.sum = sum;
    }
}
