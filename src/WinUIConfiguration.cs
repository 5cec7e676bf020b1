using System.Xml;
using UnityEngine;

/// <summary>
/// What the review screen shows: a title, the reviewed painting and the review text (content). The
/// painting and content are filled in when the review opens; only the title is translated.
/// </summary>
[System.Serializable]
public class WinUIConfiguration : ITranslateable
{
    [Translateable] public string title;
    public Texture2D painting;
    public string content;

    public void Translate(string keyPrefix)
    {
        title = MonoSingleton<TranslationStore>.Instance[keyPrefix + ".title"];
    }

    public void Write(string keyPrefix, XmlWriter writer)
    {
        writer.WriteWhitespace(System.Environment.NewLine + "\t");
        writer.WriteComment("review screen title '" + title + "'");
        writer.WriteWhitespace(System.Environment.NewLine + "\t");
        writer.WriteStartElement("field");
        writer.WriteAttributeString("id", keyPrefix + ".title");
        writer.WriteString(title.Replace('<', '[').Replace('>', ']'));
        writer.WriteEndElement();
    }
}
