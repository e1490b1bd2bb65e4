using System;
using MessagePack;
using System.Text.Json.Serialization;

namespace TordeTra.Plugins.ReportsManager.Data
{
    /// <summary>
    /// Запрос на построение отчета.
    /// </summary>
    [MessagePackObject()]
    public class ReportRequest
    {
        /// <summary>
        /// Уникальный Guid запроса
        /// </summary>
        [Key(0)]
        public System.Guid Id { get; set; }
        /// <summary>
        /// Имя файла отчета
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        public string? ReportFile { get; set; }
        /// <summary>
        /// Guid плагина на сервере
        /// </summary>
        [Key(1)]
        public System.Guid PluginId { get; set; }
        /// <summary>
        /// Хэш отчета
        /// (для кэширования)
        /// </summary>
        [Key(2)]
        public int ReportHash { get; set; }
        /// <summary>
        /// Готовность отчета
        /// </summary>
        [Key(3)]
        public bool? ReportDone { get; set; }
        /// <summary>
        /// Превышение количества строк в отчете
        /// </summary>
        [Key(4)]
        public bool ExceedRowsLimit { get; set; }
        /// <summary>
        /// Прерван ли отчет
        /// </summary>
        [Key(5)]
        public bool Aborted { get; set; }
        /// <summary>
        /// Дата запроса на построение отчета
        /// </summary>
        [Key(6)]
        public DateTimeOffset Date { get; set; }
        /// <summary>
        /// Дата в фокусе начала
        /// </summary>
        [Key(7)]
        public DateTimeOffset BeginDate { get; set; }
        /// <summary>
        /// Дата в фокусе конца
        /// </summary>
        [Key(8)]
        public DateTimeOffset EndDate { get; set; }
        /// <summary>
        /// Author display name. The default stays in place whenever no author is assigned.
        /// </summary>
        [Key(9)]
        public string Author { get; set; } = "!Иван Иванов Иванович!";
        /// <summary>
        /// Author identity, Guid.Empty unless set.
        /// </summary>
        [Key(10)]
        public System.Guid AuthorId { get; set; }
        /// <summary>
        /// This is the only constructor, so MessagePack creates instances through it and then sets
        /// the keyed properties. ReportFile is excluded from both serialisers and is therefore
        /// always null on a deserialised copy.
        /// </summary>
        public ReportRequest() { }
    }
}
