/// <summary>
/// A language the TranslationStore offers: key names its file under Resources/Translation, name is
/// shown in the language dropdown, and the primary one is loaded when no language was chosen.
/// </summary>
[System.Serializable]
public class Translation
{
    public string key;
    public string name;
    public bool primary;
}
