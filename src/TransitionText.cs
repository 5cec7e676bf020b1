/*
 * Holds one act card's title and subtitle: Translate replaces both with the current language's
 * text stored under the given key prefix, and Write emits both as commented field elements under
 * those same keys.
 */
using System.Xml;

/// <summary>
/// The act card SceneTransitioner shows while the scene named actName loads.
/// </summary>
[System.Serializable]
public class TransitionText : ITranslateable
{
    public string actName;
    [Translateable] public string title;
    [Translateable] public string subTitle;

    public void Translate(string keyPrefix)
    {
        title = MonoSingleton<TranslationStore>.Instance[keyPrefix + ".title"];
        subTitle = MonoSingleton<TranslationStore>.Instance[keyPrefix + ".subTitle"];
    }

    public void Write(string keyPrefix, XmlWriter writer)
    {
        WriteField(writer, keyPrefix + ".title", title, "act title of '" + actName + "'");
        WriteField(writer, keyPrefix + ".subTitle", subTitle, "act subtitle of '" + actName + "'");
    }

    static void WriteField(XmlWriter writer, string id, string text, string comment)
    {
        // The newline and tab before the comment and before the element put each on its own
        // indented line.
        writer.WriteWhitespace(System.Environment.NewLine + "\t");
        writer.WriteComment(comment);
        writer.WriteWhitespace(System.Environment.NewLine + "\t");
        writer.WriteStartElement("field");
        writer.WriteAttributeString("id", id);
        // Angle brackets are written as square brackets, so "<b>" becomes "[b]".
        writer.WriteString(text.Replace('<', '[').Replace('>', ']'));
        writer.WriteEndElement();
    }
}
