using System.Xml;

/// <summary>
/// One text of the epilogue the credits panel plays: shown after delay seconds, for duration
/// seconds.
/// </summary>
[System.Serializable]
public class EndScreenTextSequencePart : ITranslateable
{
    [Translateable] public string text;
    public float delay = 0.5f;
    public float duration = 4f;

    public void Translate(string keyPrefix)
    {
        text = MonoSingleton<TranslationStore>.Instance[keyPrefix + ".text"];
    }

    public void Write(string keyPrefix, XmlWriter writer)
    {
        writer.WriteWhitespace(System.Environment.NewLine + "\t");
        writer.WriteComment("epilogue text '" + text + "'");
        writer.WriteWhitespace(System.Environment.NewLine + "\t");
        writer.WriteStartElement("field");
        writer.WriteAttributeString("id", keyPrefix + ".text");
        writer.WriteString(text.Replace('<', '[').Replace('>', ']'));
        writer.WriteEndElement();
    }
}
