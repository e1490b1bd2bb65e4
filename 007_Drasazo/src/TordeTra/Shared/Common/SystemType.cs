namespace TordeTra.Shared.Common
{
    /// <summary>
    /// String keys for system object types and their parameters. The string values are what gets
    /// compared, not the constant names. Renaming a constant is harmless, but editing a value
    /// changes every match against it.
    /// </summary>
    public class SystemType
    {
        public const string WEB_CORE = "web_core";
        public const string CONFIG_MANAGER = "config_manager";

        /// <summary>
        /// User system obj descriptor
        /// </summary>
        public const string USER = "user";
        /// <summary>
        /// SYSTEM_DEVICE ("system_device") and DEVICE ("device") are separate types and must not be
        /// interchanged.
        /// </summary>
        public const string SYSTEM_DEVICE = "system_device";
        public const string WORKSPACE = "workspace";
        /// <summary>
        /// IMAGE and IMAGES differ only by a trailing "s", so a typo quietly selects the other
        /// type.
        /// </summary>
        public const string IMAGE = "image";
        public const string IMAGES = "images";

        /// <summary>
        /// Plan system object descriptor
        /// </summary>
        public const string PLAN = "plan";
        /// <summary>
        /// Общий список планов
        /// </summary>
        public const string ALL_PLANS = "all_plans";
        /// <summary>
        /// The key for user rights is separate from USER.
        /// </summary>
        public const string USER_AUTHORITY = "user_authority";

        /// <summary>
        /// ORION_GROUP_ZONE is singular while LOGIC_GROUP_ZONES is plural. GUARD_LOGIC_TYPE's value
        /// has no "_type" suffix. Copy the values exactly as written.
        /// </summary>
        public const string ORION_ZONE        = "orion_zone";
        public const string LOGIC_ZONE        = "logic_zone";
        public const string ORION_GROUP_ZONE  = "orion_group_zone";
        public const string LOGIC_GROUP_ZONES = "logic_group_zones";
        public const string GUARD_LOGIC_TYPE  = "guard_logic";
        public const string ACCESS_POINT      = "access_point";
        public const string DEVICE            = "device";

        // Системные параметры объекта
        public const string ITEM_NUMBER_PARAM   = "number";

        // Параметры объекта "пользователь"
        public const string USER_NAME       = "user_name";
        /// <summary>
        /// Unlike USER_NAME, these values carry no "user_" prefix, so their text alone does not tie
        /// them to the user object.
        /// </summary>
        public const string USER_SURNAME    = "surname";
        public const string USER_PATRONYMIC = "patronymic";
        /// <summary>
        /// The value is "admin", with no prefix.
        /// </summary>
        public const string USER_ADMIN      = "admin";
        /// <summary>
        /// These two keys bound a user's validity period, so change them together.
        /// </summary>
        public const string USER_DATE_BEGIN = "begin_dt";
        public const string USER_DATE_END   = "end_dt";

        // Параметры, отвечающие за отчеты WEB
        public const string REPORTS_WEB = "reports_web";

        #region Параметры предустановок отчетов
        // Параметры "предустановки" отчетов (выборки из БД)
        /// <summary>
        /// Системный отчет, в котором хранятся записи о предустановках на установленном ПК
        /// <para>В записях содержатся такие параметры, как:<br/></para>
        /// <see cref="REPORTS_CHOICE_PRESET_TYPE"/>, <see cref="REPORTS_CHOICE_PRESET_DATA"/>
        /// 
        /// </summary>
        public const string REPORTS_CHOICE_PRESET = "reports_choice_preset";

		/// <summary>
		/// Параметр "Тип предустановки"
		/// </summary>
		public const string REPORTS_CHOICE_PRESET_TYPE = "type";
        /// <summary>
        /// Параметр "Данные о предустановке"
        /// </summary>
        public const string REPORTS_CHOICE_PRESET_DATA = "preset";
        #endregion


        #region Параметры отчетов
        /// <summary>
        /// Параметр <i>hardware</i> отчета <see cref="REPORTS_CHOICE_PRESET"/><br/>
        /// Данный параметр содержит ссылку на полученный отчет и данные для него
        /// </summary>
        public const string REPORTS_REPORT_DATA = "report_data";
        /// <summary>
        /// Дочерний параметр <see cref="REPORTS_REPORT_DATA"/><br/>
        /// Данный параметр содержит ссылку на полученный плагин-отчет
        /// </summary>
        public const string REPORTS_REPORT_PLUGIN_ID = "plugin_id";
        /// <summary>
        /// Дочерний параметр <see cref="REPORTS_REPORT_PLUGIN_ID"/><br/>
        /// Данный параметр содержит хеш-сумму от данных полученного отчета
        /// </summary>
        public const string REPORTS_REPORT_HASH = "report_hash";
        /// <summary>
        /// Дочерний параметр <see cref="REPORTS_REPORT_HASH"/><br/>
        /// Данный параметр содержит значение, которое показывает, закончено ли формирование
        /// полученного отчета.
        /// </summary>
        public const string REPORTS_REPORT_DONE = "report_done";

        /// <summary>
        /// Дочерний параметр <see cref="REPORTS_REPORT_DATA"/><br/>
        /// Данный параметр содержит дату формирования отчета
        /// </summary>
        public const string REPORTS_REPORT_DATE = "date";

        /// <summary>
        /// Дочерний параметр <see cref="REPORTS_REPORT_DATA"/><br/>
        /// Данный параметр содержит дату начала выборки
        /// </summary>
        public const string REPORTS_REPORT_BEGIN_DATE = "begin_date";

        /// <summary>
        /// Дочерний параметр <see cref="REPORTS_REPORT_DATA"/><br/>
        /// Данный параметр содержит дату окончания выборки
        /// </summary>
        public const string REPORTS_REPORT_END_DATE = "end_date";

        /// <summary>
        /// Дочерний параметр <see cref="REPORTS_REPORT_DATA"/><br/>
        /// Данный параметр содержит имя автора (пользователя), запрошенного отчет
        /// </summary>
        public const string REPORTS_REPORT_AUTHOR = "author";

        /// <summary>
        /// Дочерний параметр <see cref="REPORTS_REPORT_DATA"/><br/>
        /// Данный параметр содержит id автора (пользователя ) записи
        /// </summary>
        public const string REPORTS_REPORT_AUTHOR_ID = "author_id";

        /// <summary>
        /// Дочерний параметр <see cref="REPORTS_REPORT_DATA"/><br/>
        /// Данный параметр содержит параметры, формирующие выборку для отчета
        /// </summary>
        public const string REPORTS_REPORT_JPARAMS = "jparams";

        #endregion

    }
}
