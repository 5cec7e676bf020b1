using System;

/// <summary>
/// Marks a field as a balancing value that designers tweak. SHARED values are meant to be the same
/// on every object that carries the field. Data only.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TweakableField : Attribute
{
    public enum Options { DEFAULT, SHARED }

    public Options options { get; private set; }

    public TweakableField(Options options = Options.DEFAULT)
    {
        this.options = options;
    }
}
