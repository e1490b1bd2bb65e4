/*
 * Declares three field-only attributes: one records an argument's type, name and nullability, one
 * records a return type with its nullability, and one is a bare marker. Because each is
 * Conditional, uses of it stay in metadata only where its own _DEBUG symbol is defined.
 */
using System;

namespace TordeTra.CodeGenerator;

/// <summary>
/// AllowMultiple lets one field list several arguments.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
[System.Diagnostics.Conditional("ArgumentAttribute_DEBUG")]
sealed class ArgumentAttribute : Attribute {
    public Type ArgumentType { get; set; }
    public string ArgumentName { get; set; }
    public bool NullableType { get; set; }

    public ArgumentAttribute(Type type, string name, bool nullable = false) {
        ArgumentType = type;
        ArgumentName = name;
        NullableType = nullable;
    }
}

/// <summary>
/// Unlike arguments, a field may carry at most one return type.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
[System.Diagnostics.Conditional("ReturnTypeAttribute_DEBUG")]
sealed class ReturnTypeAttribute : Attribute {
    public Type ReturnType { get; set; }
    public bool NullableType { get; set; }

    public ReturnTypeAttribute(Type type, bool nullable = false) {
        ReturnType = type;
        NullableType = nullable;
    }
}


[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
[System.Diagnostics.Conditional("AsyncAttribute_DEBUG")]
sealed class AsyncAttribute : Attribute {
}
