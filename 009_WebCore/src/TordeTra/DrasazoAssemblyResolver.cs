/*
 * Finds a root directory by walking up from the working directory to the first folder that holds a
 * ".root" file. It indexes every .dll under its dll/dotnet and web subfolders, and every .wasm
 * under web/wwwroot/_framework, by file name. It then hooks AppDomain.AssemblyResolve so that
 * assemblies the runtime cannot find are loaded from that index. ApplyResolver runs on its own as
 * a module initializer and must fill the three folder paths before InitCacheMap reads them.
 * GetAssemblyPath answers lookups from the same two maps.
 */
using System.IO;
using System.Reflection;
using System.Reflection.Metadata;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TordeTra
{
    public static class DrasazoAssemblyResolver
    {
        public static string DotNetDllsFolderPath = "";
        public static string WebDllsFolderPath = "";
        public static string FrameworkWasmFolderPath = "";


        /// <summary>
        /// Keys are bare file names such as "Foo.dll". TryAdd keeps the first path seen for a name,
        /// so later duplicates are ignored.
        /// </summary>
        private static Dictionary<string, string> _cacheMap = new Dictionary<string, string>();
        /// <summary>
        /// Keys are .dll names derived from wasm file names, and values are the full wasm paths.
        /// </summary>
        private static Dictionary<string, string> _cacheWasmMap = new Dictionary<string, string>();

        [ModuleInitializer]
        public static void Initalizer()
        {
            ApplyResolver();
        }

        public static void ApplyResolver()
        {
            var root = FindRoot();
            DotNetDllsFolderPath = Path.Combine(root, "dll", "dotnet");
            WebDllsFolderPath = Path.Combine(root, "web");
            FrameworkWasmFolderPath = Path.Combine(root, "web", "wwwroot", "_framework");
            InitCacheMap();
            // The handler matches only on file name. Culture, token and version play no part in
            // choosing the file.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                string assemblyName;
                string version;
                int index;
                Assembly? assembly;
                // A name with no comma carries no version or culture part, and the handler
                // declines it by returning null.
                if (args.Name.Contains(','))
                {
                    var tokens = args.Name.Split(',');
                    assemblyName = tokens[0] + ".dll";
                    version = tokens[1];
                    index = tokens[1].IndexOf('=') + 1;
                    // The sliced version text is thrown away, so it never affects which file is
                    // loaded.
                    _ = version.Substring(index, version.Length - 2 - index);
                    try
                    {
                        // A name missing from the map throws KeyNotFoundException, which becomes
                        // null so the runtime reports its usual load failure.
                        assembly = Assembly.LoadFile(_cacheMap[assemblyName]);
                    }
                    catch (Exception)
                    {
                        assembly = null;
                    }
                }
                else
                {
                    return null;
                }
                return assembly;
            };
        }

        public static string? GetAssemblyPath(string assemblyName, bool canBeWasm = false)
        {
            // When canBeWasm is set, a wasm entry for the same name takes precedence over the dll
            // entry.
            if (canBeWasm && _cacheWasmMap.TryGetValue(assemblyName, out var value))
                return value;
            if (_cacheMap.TryGetValue(assemblyName, out var value2))
                return value2;
            return null;
        }

        private static string FindRoot()
        {
            string dir = Environment.CurrentDirectory;
            while (true)
            {
                // Only files directly in each directory are checked, not files in its subfolders.
                if (Directory.GetFiles(dir).FirstOrDefault(x =>
                    Path.GetFileName(x) == ".root") != null)
                    return dir;
                // Reaching the filesystem root without a match makes GetParent return null, which
                // throws.
                dir = (Directory.GetParent(dir) ?? throw new DirectoryNotFoundException("Failed to find root directory of Drasazo. Might be you have wrong Working Directory!")).FullName;
            }
        }

        private static void InitCacheMap()
        {
            try
            {
                string[] sysEntinies = Directory.GetFileSystemEntries(DotNetDllsFolderPath, "*.dll", SearchOption.AllDirectories);
                string[] webSysEntinies = Directory.GetFileSystemEntries(WebDllsFolderPath, "*.dll", SearchOption.AllDirectories);
                // Web entries come first, so on a name clash the web copy wins over the dotnet
                // copy.
                List<string> all = [.. webSysEntinies, .. sysEntinies];
                foreach (var entry in all)
                {
                    var filename = Path.GetFileName(entry);
                    _cacheMap.TryAdd(filename, entry);
                }

                var wasmFiles = Directory.GetFileSystemEntries(FrameworkWasmFolderPath, "*.wasm", SearchOption.AllDirectories);
                foreach (var entry in wasmFiles)
                {
                    var filenameParts = entry.Split('.');
                    // For "/app/_framework/Foo.Bar.x1.wasm" the split drops the last two parts
                    // "x1" and "wasm", leaving "/app/_framework/Foo.Bar" plus ".dll".
                    var flatFilenameStr = string.Join('.', filenameParts[..^2]) + ".dll";
                    var flatFilename = Path.GetFileName(flatFilenameStr);
                    _cacheWasmMap.TryAdd(flatFilename, entry);
                }
            }
            catch (Exception ex)
            {
                // The first failure, such as a missing folder, stops indexing, and whatever was
                // added before it stays in the maps.
                Console.WriteLine(ex);
            }
        }

    }
}
