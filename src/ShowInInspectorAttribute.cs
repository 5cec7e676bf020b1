using System;

/// <summary>
/// Marks a member the inspector should show even when it is not serialized, e.g. a property or a
/// readonly field. Data only.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class ShowInInspectorAttribute : Attribute
{
}
