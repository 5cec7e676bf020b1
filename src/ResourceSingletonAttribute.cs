using System;

/// <summary>
/// Marks a MonoSingleton that is loaded by instantiating the Resources prefab named after its type.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class ResourceSingletonAttribute : Attribute
{
}
