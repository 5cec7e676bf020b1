/// <summary>
/// A tutorial hint that is shown only once: name says which hint, fired whether it was shown. Kept
/// in the save file so a continued game does not repeat hints.
/// </summary>
[System.Serializable]
public class SingleFireNotification
{
    public string name;
    public bool fired;
}
