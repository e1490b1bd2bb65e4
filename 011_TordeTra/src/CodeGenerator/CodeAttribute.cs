/*
 * Three marker attributes: GenerateProxyClientAttribute marks a class and carries a class name,
 * and the other two mark interfaces with no data. Each is [Conditional], so the compiler keeps a
 * use of it only where its own matching symbol is defined.
 */
using System;
using System.Diagnostics;

namespace TordeTra.CodeGenerator
{
    [AttributeUsage(
    AttributeTargets.Class,
    Inherited = false, AllowMultiple = false)]
    [Conditional("GenerateProxyClientAttribute_DEBUG")]
    sealed class GenerateProxyClientAttribute : Attribute
    {
        public string ClassName
        {
            get;
            set;
        }
        /// <summary>
        /// The name is stored as given; null or empty text is not checked.
        /// </summary>
        public GenerateProxyClientAttribute(string className)
        {
            ClassName = className;
        }
    }
    [AttributeUsage(
    AttributeTargets.Interface,
    Inherited = false, AllowMultiple = false)]
    [Conditional("GenerateMethodsAttribute_DEBUG")]
    sealed class GenerateMethodsAttribute : Attribute
    {
    }
    [AttributeUsage(
    AttributeTargets.Interface,
    Inherited = false, AllowMultiple = false)]
    [Conditional("GenerateEventsAttribute_DEBUG")]
    sealed class GenerateEventsAttribute : Attribute
    {
    }
}
