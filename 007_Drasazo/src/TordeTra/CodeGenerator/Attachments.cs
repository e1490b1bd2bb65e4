/*
 * Declares two marker attributes for interfaces. Because of [Conditional], the compiler keeps each
 * one only when its matching _DEBUG symbol is defined.
 */
using System;
using System.Diagnostics;

namespace TordeTra.CodeGenerator;

[AttributeUsage(AttributeTargets.Interface, Inherited = false, AllowMultiple = false)]
[Conditional("GenerateMethodsAttribute_DEBUG")]
internal sealed class GenerateMethodsAttribute : Attribute;

[AttributeUsage(AttributeTargets.Interface, Inherited = false, AllowMultiple = false)]
[Conditional("GenerateEventsAttribute_DEBUG")]
internal sealed class GenerateEventsAttribute : Attribute;
