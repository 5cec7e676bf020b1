/*
 * A named expense amount that can be translated. Translate replaces name with the entry stored
 * under keyPrefix plus .name, and Write emits that same key as an XML field holding the current
 * name.
 */
using System.Xml;
using UnityEngine;

[System.Serializable]
public class PlayerExpense : ITranslateable
{
    [Translateable] public string name;
    public int amount;

    public void Translate(string keyPrefix)
    {
        Debug.LogWarning("TRANSLTATED title subtitle");
        name = MonoSingleton<TranslationStore>.Instance[keyPrefix + ".name"];
    }

    public void Write(string keyPrefix, XmlWriter writer)
    {
        writer.WriteWhitespace(System.Environment.NewLine+"\t");
        writer.WriteComment("expense name '"+name+"' for the economy ui");
        writer.WriteWhitespace(System.Environment.NewLine+"\t");
        writer.WriteStartElement("field");
        writer.WriteAttributeString("id",keyPrefix + ".name");
        // Angle brackets become square brackets in the written text.
        writer.WriteString(name.Replace('<', '[').Replace('>', ']'));
        writer.WriteEndElement();
    }
}
