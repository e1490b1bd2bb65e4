using System.Reflection;
using System.Runtime.Loader;
using TordeTra.Shared.Blazor.Services;
using TordeTra.Shared.Plugins;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;

namespace TordeTra.Shell.Client.Services;

/// <summary>
/// Before the host is built, downloads the plugin assemblies that support dependency injection and
/// lets each one register client services. A temporary provider supplies the HTTP factory and the
/// file-revision service, and a proxy lists the assemblies. Each assembly is fetched, recorded,
/// loaded into the default context and has its references resolved. Then every IPluginInfo type in
/// it is instantiated and calls AddClientDI on the builder. An exception in one assembly is logged
/// and the loop moves on.
/// </summary>
public class DIServicesPreloader
{
	public static async Task Preload(WebAssemblyHostBuilder builder)
	{
		// The temporary provider sees only the services registered so far, so both lookups depend
		// on being registered before Preload runs.
		var serviceProvider = builder.Services.BuildServiceProvider();

		var httpFactory = serviceProvider.GetService<IHttpClientFactory>();
		var fileRevision = serviceProvider.GetService<IFileRevisionService>();
        
		if (fileRevision == null || httpFactory == null)
		{
			Console.WriteLine("Failed to preload DI services!");
			return;
		}
		
		HttpClient httpClient = httpFactory.CreateClient("API");
        var DIProxy = new TordeTra.Shared.ProxyClients.PluginsProxyClient<Program>(httpClient, null);
        
        // Проходим по всем библиотекам, поддерживающим внедрение зависимостей 
		var diAssemblies = await DIProxy.GetDiAssemblies();
		if (diAssemblies != null)
		{
			foreach (string assemblyName in diAssemblies)
			{
				try
				{
					var pluginDiFileStream = await DIProxy.GetAssemblyByFullName(assemblyName);
					if (pluginDiFileStream == null)
					{
						// A missing stream skips this assembly, and the next one is tried.
						Console.WriteLine($"Failed to fetch assembly {assemblyName}");
						continue;
					}
					
					// Загружаем и разрешаем зависимости с бекенда 
					fileRevision.AddPluginsFileRevisionInfo(pluginDiFileStream, assemblyName);
					var sharedAssembly = AssemblyLoadContext.Default.LoadFromStream(pluginDiFileStream);
					{
						if (sharedAssembly == null)
						{
							Console.WriteLine("no assembly");
							// Returning here ends the whole preload, so later assemblies in the
							// list are not processed.
							return;
						}

						// References are resolved before types are enumerated, so plugin types
						// depending on other downloaded assemblies can load.
						await DependencyResolver.ResolveDependencies(sharedAssembly, httpClient);
						// Загружаем внедрения зависимостей из сборок 
						foreach (TypeInfo typeInfo in sharedAssembly.DefinedTypes)
						{
							Type? type = typeInfo.AsType();
							// If any type fails to instantiate, the exception reaches the outer
							// catch and the remaining types of that assembly are skipped.
							if (typeof(IPluginInfo).IsAssignableFrom(type))
							{
								if (type != null)
								{
									(Activator.CreateInstance(type) as IPluginInfo)?.AddClientDI(builder);	
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					Console.WriteLine($"Failed to load DI services in {assemblyName} with exception: {e}");
				}
			}
		}
	}
}
