/*
 * Marker attributes for fields that record an argument's type, name and nullability, a return
 * type, or that a field is async. Because each attribute class is marked Conditional, uses of it
 * are kept in metadata only when the matching symbol, such as ArgumentAttribute_DEBUG, is defined
 * where the attribute is applied.
 */
using System.Diagnostics;

namespace TordeTra.CodeGenerator
{
    /// <summary>
    /// AllowMultiple lets one field carry several arguments, one attribute per argument, in source
    /// order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
    [Conditional("ArgumentAttribute_DEBUG")]
    internal sealed class ArgumentAttribute : Attribute
    {
        public Type ArgumentType { get; set; }
        public string ArgumentName { get; set; }
        public bool NullableType { get; set; }

        public ArgumentAttribute(Type type, string name, bool nullable = false)
        {
            ArgumentType = type;
            ArgumentName = name;
            NullableType = nullable;
        }
    }

    /// <summary>
    /// A field can carry at most one return type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    [Conditional("ReturnTypeAttribute_DEBUG")]
    internal sealed class ReturnTypeAttribute : Attribute
    {
        public Type ReturnType { get; set; }
        public bool NullableType { get; set; }

        public ReturnTypeAttribute(Type type, bool nullable = false)
        {
            ReturnType = type;
            NullableType = nullable;
        }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    [Conditional("AsyncAttribute_DEBUG")]
    internal sealed class AsyncAttribute() : Attribute;
}
