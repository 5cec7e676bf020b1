// Stands in for the bought inspector package's namespace (Sirenix.OdinInspector). The project only
// imports it; its [ShowInInspector] resolves to the project's own global attribute first.
using System;

namespace Sirenix.OdinInspector
{
	[AttributeUsage(AttributeTargets.All)]
	public class ShowInInspectorAttribute : Attribute { }
}
