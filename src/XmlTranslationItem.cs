using System.Xml.Serialization;

/// <summary>
/// One &lt;field id="..."&gt;text&lt;/field&gt; entry of a translation file.
/// </summary>
public class XmlTranslationItem
{
    [XmlAttribute]
    public string id;

    [XmlText]
    public string value;
}
