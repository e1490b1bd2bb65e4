using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using TordeTra.Plugins.ReportsManager.Data;
using TordeTra.Shared.Tools;

namespace TordeTra.Plugins.ReportsManager.Shared.Tools
{
    public class Helpers
    {
        /// <summary>
        /// Получение потока со структурой отчета
        /// </summary>
        /// <param name="reportType">Тип класса со структурой отчета</param>
        /// <param name="resourceFileName">Относительное пусть к файлу структуры отчета</param>
        /// <returns>
        /// Поток со структурой отчета. В случае неудачи возвращается null.
        /// </returns>
        public static Stream? GetFRXStream(Type reportType, string resourceFileName)
        {
            Console.WriteLine($"WebFrxEmbeddedLoading: {PlatformDrasazoEnvironment.Instance.WebFrxEmbeddedLoading}");
            // The environment flag chooses between embedded resources and files under
            // WebPath/reports, so resourceFileName must fit whichever source is active. The caller
            // owns the returned stream and must dispose it.
            if (PlatformDrasazoEnvironment.Instance.WebFrxEmbeddedLoading)
                return GetEmbededResource(reportType, resourceFileName);
            else
                return GetFrxFromFile(resourceFileName);
        }
        /// <summary>
        /// Получение потока со структурой отчета
        /// </summary>
        /// <param name="fileName">Относительное путь к файлу со структурой отчета</param>
        /// <returns>
        /// Поток со структурой отчета.
        /// </returns>
        private static Stream? GetFrxFromFile(string fileName)
        {
            return File.OpenRead(Path.Combine(PlatformDrasazoEnvironment.Instance.WebPath, "reports", fileName));
        }

        /// <summary>
        /// Получение потока со структурой отчета
        /// </summary>
        /// <param name="reportType">Тип класса со структурой отчета</param>
        /// <param name="resourceFileName">Относительное путь к файлу со структурой отчета</param>
        /// <returns>
        /// Поток со структурой отчета. В случае неудачи возвращается null.
        /// </returns>
        private static Stream GetEmbededResource(Type reportType, string resourceFileName)
        {
            var assembly = Assembly.GetAssembly(reportType);
            if (assembly == null) return null;

            var assemblyName = assembly.GetName().Name;
            if (assemblyName == null) return null;

            // Manifest names are "<assembly name>.<resourceFileName>", so assembly Reports with
            // "Frx.Sales.frx" gives "Reports.Frx.Sales.frx". Folder levels are separated by dots,
            // not slashes.
            return assembly.GetManifestResourceStream($"{assemblyName}.{resourceFileName}");
        }
        /// <summary>
        /// Builds "&lt;plugin name&gt; &lt;begin&gt; - &lt;end&gt;[_&lt;postfix&gt;].&lt;ext&gt;"
        /// with dd.MM.yyyy dates. A null plugin leaves the name empty, so the result starts with a
        /// space. ext is expected without its leading dot.
        /// </summary>
        public static string MakeExportFileName(ReportPlugin? plugin, ReportRequest report, string ext, string namePostfix = "")
        {
            string reportName = plugin?.Name ?? "";
            string dateFormat = "dd.MM.yyyy";
            string period = $"{report.BeginDate.ToString(dateFormat)} - {report.EndDate.ToString(dateFormat)}";
            string namePostfixTransform = string.IsNullOrEmpty(namePostfix) ? "" : "_" + namePostfix;
            return $"{reportName} {period}{namePostfixTransform}.{ext}";
        }
        /// <summary>
        /// Equal strings always give the same Guid. The MD5 digest is exactly 16 bytes, the size a
        /// Guid needs. A null string throws.
        /// </summary>
        public static Guid HashStringToGuid(string str)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] asciiBytes = Encoding.ASCII.GetBytes(str);
                byte[] res = md5.ComputeHash(asciiBytes);
                byte[] final = new byte[16];
                Array.Copy(res, final, 16);
                return new Guid(final);
            }
        }
        /// <summary>
        /// Trims both ends and collapses each run of spaces into one, so "  a   b " becomes "a b".
        /// Only ' ' is collapsed, and inner tabs stay. An empty or all-space name gives "".
        /// </summary>
        public static string TransformPresetName(string name)
        {
            name = name.Trim();
            string result = name.Length > 0 ? $"{name[0]}" : "";
            for (int i = 1; i < name.Length; i++)
            {
                if (name[i] != ' ' || name[i - 1] != ' ')
                    result += name[i];
            }
            return result;
        }
    }
}
