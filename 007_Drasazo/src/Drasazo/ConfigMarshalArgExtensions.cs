namespace Drasazo;
using System.Text.Json;

/// <summary>
/// Provides extended methods for interacting with the `ConfigMarshal` object in native code.
/// These methods act as wrappers around the native COM interface methods, performing marshalling
/// and error handling as needed.
/// </summary>
public static class ConfigMarshalArgExtensions
{
    /// <summary>
    /// Gets the major version of the configuration.
    /// </summary>
    /// <param name="arg">The <see cref="Arg{ConfigMarshal}"/> object that encapsulates the ConfigMarshal instance.</param>
    /// <returns>The major version of the configuration as an integer.</returns>
    public static int GetMajorVersion(this Arg<ConfigMarshal> arg)
    {
        // Each extension only forwards to arg.marshalObject and adds no checks of its own, so
        // failure behaviour comes entirely from the matching ConfigMarshal overload.
        return arg.marshalObject.GetMajorVersion();
    }

    /// <summary>
    /// Gets the major version of the configuration with an error code output.
    /// </summary>
    /// <param name="arg">The <see cref="Arg{ConfigMarshal}"/> object that encapsulates the ConfigMarshal instance.</param>
    /// <param name="ec">Output parameter providing error code information.</param>
    /// <returns>The major version of the configuration as an integer.</returns>
    public static int GetMajorVersion(this Arg<ConfigMarshal> arg, out Errc ec)
    {
        // Getters come in pairs, with and without ec. Adding a getter here means adding both forms
        // so that either calling style stays available.
        return arg.marshalObject.GetMajorVersion(out ec);
    }

    /// <summary>
    /// Gets the minor version of the configuration.
    /// </summary>
    /// <param name="arg">The <see cref="Arg{ConfigMarshal}"/> object that encapsulates the ConfigMarshal instance.</param>
    /// <returns>The minor version of the configuration as an integer.</returns>
    public static int GetMinorVersion(this Arg<ConfigMarshal> arg)
    {
        return arg.marshalObject.GetMinorVersion();
    }

    /// <summary>
    /// Gets the minor version of the configuration with an error code output.
    /// </summary>
    /// <param name="arg">The <see cref="Arg{ConfigMarshal}"/> object that encapsulates the ConfigMarshal instance.</param>
    /// <param name="ec">Output parameter providing error code information.</param>
    /// <returns>The minor version of the configuration as an integer.</returns>
    public static int GetMinorVersion(this Arg<ConfigMarshal> arg, out Errc ec)
    {
        return arg.marshalObject.GetMinorVersion(out ec);
    }

    /// <summary>
    /// Gets the flags of the configuration.
    /// </summary>
    /// <param name="arg">The <see cref="Arg{ConfigMarshal}"/> object that encapsulates the ConfigMarshal instance.</param>
    /// <returns>The flags of the configuration as a `DbFlags` enumeration.</returns>
    public static DbFlags GetFlags(this Arg<ConfigMarshal> arg)
    {
        // The flags pass through exactly as ConfigMarshal returns them, with no DbFlags bits
        // masked or added on this side.
        return arg.marshalObject.GetFlags();
    }

    /// <summary>
    /// Gets the flags of the configuration with an error code output.
    /// </summary>
    /// <param name="arg">The <see cref="Arg{ConfigMarshal}"/> object that encapsulates the ConfigMarshal instance.</param>
    /// <param name="ec">Output parameter providing error code information.</param>
    /// <returns>The flags of the configuration as a `DbFlags` enumeration.</returns>
    public static DbFlags GetFlags(this Arg<ConfigMarshal> arg, out Errc ec)
    {
        return arg.marshalObject.GetFlags(out ec);
    }
}
