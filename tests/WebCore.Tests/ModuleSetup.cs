using System.Runtime.CompilerServices;

namespace WebCore.Tests;

internal static class ModuleSetup
{
    /// <summary>WebCore's module finds the root when it loads, so the root is laid out first.</summary>
    [ModuleInitializer]
    internal static void LayOutTheRoot() => TestRoot.Enter();
}
