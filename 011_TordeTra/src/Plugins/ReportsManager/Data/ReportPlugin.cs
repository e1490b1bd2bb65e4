using MessagePack;
using System;
using TordeTra.Plugins.ReportsManager.Shared.Plugins;
using TordeTra.Plugins.ReportsManager.Shared.Tools;

namespace TordeTra.Plugins.ReportsManager.Data
{
    /// <summary>
    /// Класс для ввода/вывода информации о плагинах в клиенте
    /// </summary>
    [MessagePackObject()]
    public class ReportPlugin
    {
        /// <summary>
        /// Уникальный идентификатор экземпляра плагина
        /// </summary>
        [Key(0)]
        public Guid Id { get; set; }
        /// <summary>
        /// Имя плагина
        /// </summary>
        [Key(1)]
        public string Name { get; set; } = "";
        /// <summary>
        /// Описание плагина
        /// </summary>
        [Key(2)]
        public string Description { get; set; } = "";

        /// <summary>
        /// Key numbers fix the MessagePack layout. Keep existing ones when adding fields.
        /// </summary>
        [Key(3)]
        public string Icon { get; set; } = "";
        /// <summary>
        /// Путь к dll со сборкой отчёта
        /// </summary>
        [IgnoreMember]
        public string assemblyFileName;
        /// <summary>
        /// Массив с путями к файлам локализации
        /// </summary>
        [Key(4)]
        public string[] TrFiles { get; set; } = [];
        /// <summary>
        /// Показываем отчет только пользователям с определенным разрешением
        /// </summary>
        [Key(5)]
        public bool RequirePermission { get; set; } = true;
        [Key(6)]
        public bool IsFpxPreview { get; set; } = false;

        /// <summary>
        /// MessagePack builds instances through this constructor. assemblyFileName is not
        /// serialised, so it stays null on a received copy.
        /// </summary>
        [SerializationConstructor()]
        public ReportPlugin() { }
        public ReportPlugin(PluginInfo pluginInfo, string assemblyFileName)
        {
            Id = pluginInfo.GetId();
            Name = pluginInfo.GetName();
            Description = pluginInfo.GetDescription();
            Icon = pluginInfo.GetIcon();
            TrFiles = pluginInfo.GetTrFiles();
            RequirePermission = pluginInfo.RequirePermission();
            IsFpxPreview = pluginInfo.IsFpxPreview();
            // Name and Description are looked up as keys in the first localisation file only and
            // replaced by its entries. With no TrFiles they keep the values the plugin info
            // returned.
            if (TrFiles.Length > 0)
            {
                // The locale cache is built on first use, so this call can trigger the scan of .tr
                // files.
                var locales = CacheLocalesSingleton.Instance.GetLocalizationForFile(TrFiles[0]);
                Name = locales[Name];
                Description = locales[Description];
            }
            this.assemblyFileName = assemblyFileName;
        }
    }
}
