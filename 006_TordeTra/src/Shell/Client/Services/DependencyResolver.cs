using System.Reflection;
using System.Runtime.Loader;
using TordeTra.Shared.ProxyClients;

namespace TordeTra.Shell.Client.Services
{
	/// <summary>
	/// Recursively downloads and loads the assemblies a loaded assembly references. A reference is
	/// skipped if a loaded assembly already has the same simple name, if its name is null, or if
	/// any framework entry contains its name. Otherwise it is fetched by its full name, loaded into
	/// the default context and resolved in turn. Errors are logged per reference, and the loop
	/// continues with the next one.
	/// </summary>
	public class DependencyResolver
	{
		/// <summary>
		/// Empty until SetFrameworkAssemblies runs, in which case no reference is skipped as a
		/// framework one.
		/// </summary>
		private static string[] _frameworkAssemblies = Array.Empty<string>();
		public static void SetFrameworkAssemblies(string[] frameworkAssemblies)
		{
			_frameworkAssemblies = frameworkAssemblies;
		}
		
		public static async Task ResolveDependencies(Assembly assembly, HttpClient httpClient)
        {
	        PluginsProxyClient<DependencyResolver> pluginsProxy = new PluginsProxyClient<DependencyResolver>(httpClient, null);
	        
            foreach (var assemblyName in assembly.GetReferencedAssemblies())
            {
                try
                {
                    // Checking loaded assemblies first means an assembly loaded earlier in the
                    // recursion is not fetched twice.
                    if (AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == assemblyName.Name) != null)
                    {
	                    continue;
                    }
                    if (assemblyName.Name == null)
                    {
	                    continue;
                    }
                    // The match is by substring, e.g. an entry "System.Runtime.dll" also covers a
                    // reference named "System".
                    if (_frameworkAssemblies.FirstOrDefault(x => x.Contains(assemblyName.Name)) != null)
                    {
	                    continue;
                    }

                    Stream assemblyBodyStream = await pluginsProxy.GetAssemblyByFullName($"{assemblyName}");
                    if (assemblyBodyStream != null)
                    {
                        await ResolveDependencies(AssemblyLoadContext.Default.LoadFromStream(assemblyBodyStream), httpClient);
                        continue;
                    }
                    Console.WriteLine("Failed to load " + assemblyName.Name);
                }
                
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
        }
	}
}
