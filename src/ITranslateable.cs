using System.Xml;

/// <summary>
/// A value with its own translatable texts: Translate reads them from TranslationStore under the
/// given key prefix, Write writes them as &lt;field id="..."&gt; entries of a translation file.
/// </summary>
public interface ITranslateable
{
    void Translate(string keyPrefix);
    void Write(string keyPrefix, XmlWriter writer);
}
