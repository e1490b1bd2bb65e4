namespace TordeTra.CodeGenerator;

using System.Diagnostics;

/// <summary>
/// Specifies that a proxy client should be generated for this interface/type
/// </summary>
[Conditional("GenerateProxyClientAttribute_DEBUG")]
[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
internal sealed class GenerateProxyClientAttribute(string className) : Attribute
{
/// <summary>
/// Starts as the constructor argument. The setter also lets a named argument override it.
/// </summary>
public string ClassName { get; set; } = className;
}
