using System;

/// <summary>
/// Marks a string field, or an ITranslateable value or array, whose text TranslationStore fills in
/// from the current language.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TranslateableAttribute : Attribute
{
    public string Description { get; set; }
}
