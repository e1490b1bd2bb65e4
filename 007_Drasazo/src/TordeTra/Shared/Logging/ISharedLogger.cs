/*
 * Declares four severity-level logging calls; the attribute marks the interface unsupported on
 * browser platforms.
 */
using System.Runtime.Versioning;

namespace TordeTra.Shared.Logging;

[UnsupportedOSPlatform("browser")]
public interface ISharedLogger {
    void Log(string message);
    void Warning(string message);
    void Error(string message);
    void Debug(string message);
}
