/*
 * On module load, finds the Drasazo root by walking up from the working directory to a folder
 * holding a ".root" file. It then indexes every .dll under dll/dotnet and web, and every .wasm
 * under web/wwwroot/_framework, by file name. Finally it hooks AssemblyResolve so that unresolved
 * assemblies load from that index, which GetAssemblyPath also reads.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

namespace TordeTra;

/// <summary>
/// Drasazo assemblies resolver
/// </summary>
public static class DrasazoAssemblyResolver
{
    [ModuleInitializer]
    public static void Initalizer()
    {
        ApplyResolver();
    }
    public static string DotNetDllsFolderPath = "";
    public static string WebDllsFolderPath = "";
    public static string FrameworkWasmFolderPath = "";

    public static void ApplyResolver()
    {
        var root = FindRoot();

        DotNetDllsFolderPath = Path.Combine(root, "dll", "dotnet");
        WebDllsFolderPath = Path.Combine(root, "web");
        FrameworkWasmFolderPath = Path.Combine(root, "web", "wwwroot", "_framework");

        InitCacheMap();

        AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler((_, args) =>
        {
            if (args.Name.Contains(','))
            {
                var name_version = args.Name.Split(',');
                var name = name_version[0] + ".dll";
                var version = name_version[1];

                var eqPos = name_version[1].IndexOf('=') + 1;
                version = version[eqPos..(version.Length - 2)];

                try
                {
                    // A name missing from the map throws KeyNotFoundException, which is caught so
                    // the handler returns null.
                    return Assembly.LoadFile(_cacheMap[name]);
                }
                catch (Exception)
                {
                    return null;
                }
            }

            return null;
        });
    }
    /// <summary>
    /// get path of assemblie with given name, with replacing possible to wasm path
    /// </summary>
    /// <param name="canBeWasm">should or not replace it to in target(browser, desktop/web) path</param>
    public static string GetAssemblyPath(string assemblyName, bool canBeWasm = false)
    {
        if (canBeWasm)
        {
            // Wasm paths win when requested, falling back to the .dll map and then to null.
            if (_cacheWasmMap.TryGetValue(assemblyName, out var wasmPath))
                return wasmPath;
        }

        if (_cacheMap.TryGetValue(assemblyName, out var dllPath))
            return dllPath;

        return null;
    }

    private static Dictionary<string, string> _cacheMap = [];
    private static Dictionary<string, string> _cacheWasmMap = [];

    private static string FindRoot()
    {
        var curDir = Environment.CurrentDirectory;
        while (true)
        {
            // The search stops at the first ancestor that contains a ".root" file, and GetParent
            // returning null at the filesystem root ends it with an exception.
            if (Directory.GetFiles(curDir).FirstOrDefault(x => Path.GetFileName(x) == ".root") is not null)
                return curDir;
            else
                curDir = (Directory.GetParent(curDir) ?? throw new DirectoryNotFoundException("Failed to find root directory of Drasazo. Might be you have wrong Working Directory!")).FullName;
        }
    }

    private static void InitCacheMap()
    {
        try
        {
            var dotnetBase = Directory.GetFileSystemEntries(DotNetDllsFolderPath, "*.dll", SearchOption.AllDirectories);
            var web = Directory.GetFileSystemEntries(WebDllsFolderPath, "*.dll", SearchOption.AllDirectories);

            var paths = new string[][]
            {
                web, dotnetBase
            }.SelectMany(x => x);

            // Web entries come first and TryAdd keeps the first path per name, so a web .dll
            // shadows a same-named one under dll/dotnet.
            foreach (var path in paths)
            {
                var name = Path.GetFileName(path);

                _cacheMap.TryAdd(name, path);
            }


            var wasmFiles = Directory.GetFileSystemEntries(FrameworkWasmFolderPath, "*.wasm", SearchOption.AllDirectories);
            foreach (var wasm in wasmFiles)
            {
                // The last two dot-separated parts are dropped, so "Foo.Bar.abc12.wasm" becomes
                // "Foo.Bar", keyed as "Foo.Bar.dll" to match the .dll map.
                var wasmMainPart = wasm.Split('.')[..^2];
                var name = Path.GetFileName(String.Join('.', wasmMainPart) + ".dll");

                _cacheWasmMap.TryAdd(name, wasm);
            }

        }
        catch (Exception ex)
        {
            // A failure, such as a missing folder, is only printed, and the maps keep whatever was
            // added before it.
            Console.WriteLine(ex);
        }
    }
}
