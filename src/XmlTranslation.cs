using System.Xml.Serialization;

/// <summary>
/// A translation file: &lt;XmlTranslation&gt;&lt;field id="..."&gt;text&lt;/field&gt;...&lt;/XmlTranslation&gt;.
/// </summary>
public class XmlTranslation
{
    [XmlElement("field")]
    public XmlTranslationItem[] fields;
}
