/// <summary>
/// The need bits an advertiser offers; bit i is need slot i of AIInterestCustomer. None offers both.
/// </summary>
[System.Flags]
public enum AIInterestNeeds
{
    None = 0,
    First = 1 << 0,
    Second = 1 << 1
}
