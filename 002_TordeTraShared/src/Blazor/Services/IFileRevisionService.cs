/*
 * Supplies WFRInfo revision details for this binary, the program and plugin assemblies registered
 * from streams.
 */
using TordeTra.Shared.Models;

namespace TordeTra.Shared.Blazor.Services;

public interface IFileRevisionService
{
    Task<WFRInfo?> ThisBinaryRevision();
    Task<WFRInfo?> ProgramRevision();
    WFRInfo AddPluginsFileRevisionInfo( Stream assemblyStr, string assemblyName);
    WFRInfo? GetFromCacheFileRevisionInfo( string assemblyName);
}
