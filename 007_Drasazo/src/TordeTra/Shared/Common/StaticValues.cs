using TordeTra.Shared.Tools;
using System;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;

namespace TordeTra.Shared.Common
{
    public static class StaticValues
    {
        /// <summary>
        /// The codes are negative and mostly consecutive, but -29 is not used, so do not assume the
        /// range is contiguous.
        /// </summary>
        public enum SystemMsgActions
        {
            msg_update = -1,                 // изменение объекта
            msg_create = -2,                 // создание объекта
            msg_delete = -3,                 // удаление объекта
            msg_get_handle = -4,             // запрос на получение интерфейса объекта
            msg_change_parent = -5,
            msg_activate = -6,               // активация объекта в системе
            msg_deactivate = -7,             // деактивация объекта в системе
            msg_changestate = -8,            // изменение состояния объекта
            msg_key_press = -9,              // нажатие клавиши (для "Пульта")
            msg_update_rights = -10,         // обновление прав объекта (ДЕМО)
            msg_change_msg_status = -11,     // обновление статуса сообщения от системного объекта
            msg_update_for_cm = -12,
            msg_create_link = -13,           // создание связи
            msg_delete_link = -14,           // удаление связи
            msg_update_link = -15,           // обновление связи
            msg_core_login = -16,
            msg_core_logout = -17,
            msg_core_demo_key = -18,
            msg_core_device_test = -19,      // Проверка (объект присутствует в KO-файлах).
            msg_change_current_user = -20,   // Сообщение от техконсоли (ССП) при смене активного пользователя
            msg_connect_db = -21,            // подключение к БД
            msg_disconnect_db = -22,         // отключение от БД
            msg_create_reference = -23,      // создание ссылки
            msg_delete_reference = -24,      // удаление ссылки
            msg_update_reference = -25,      // обновление ссылки
            msg_update_binary = -26,         // Обновление бинарного объекта

            /// <summary>
            /// Сообщение, говорящее об изменении прав доступа текущего пользователя
            /// <para>Передаётся указатель на объект "Права пользователя"</para>
            /// </summary>
            msg_change_user_rights = -27,         

            msg_create_link_chain = -28,     // Создание цепочки
            msg_delete_link_chain = -30,
            msg_update_link_chain = -31,
            msg_create_slave = -32,          // создание слэйв объекта
            msg_update_slave = -33,
            msg_delete_slave = -34,
            msg_create_incident = -35,       // "Создание инцидента"
            msg_delete_incident = -36,
            msg_update_incident = -37,
            msg_create_incident_msg_link = -38,
            msg_delete_incident_msg_link = -39,
            msg_update_incident_msg_link = -40,
            msg_create_incident_obj_link = -41,
            msg_delete_incident_obj_link = -42,
            msg_update_incident_obj_link = -43,
            msg_set_parent = -44,            // "Назначение родительского объекта"
            msg_remove_parent = -45,         // "Удаление родительского объекта"
            msg_change_private_states = -46, // "Поменять подсостояния объекта"
            msg_set_event_comment = -47,      // "Установить комментарий для события"
            msg_shell_exit_application = -48
        } // enum SystemMsgActions

        /// <summary>
        /// A const is a compile-time value, so reading WEB_CORE_LOCKFILE above its declaration
        /// works. Unlike the getters below, this field is parsed only once, at type initialization.
        /// </summary>
        public static Guid WEB_CORE_GUID = Guid.Parse(WEB_CORE_LOCKFILE);

		public const string WEB_CORE_LOCKFILE = "209fba04-833a-4775-a3fa-98993c737c91";
		public const string CORE_LOCKFILE = "cabc7b4d-9702-4296-9ebe-a3cb3af12fa1";
		public const string CORE_LOADED_LOCKFILE = "7b7c9a59-9210-4357-9215-5f7cb31a0940";
		public const string SERVER_DB_LOCKFILE = "8b56a1a5-d88e-4c46-99e9-70d7f580965e";
		public const string SHELL_LOCKFILE = "d0937671-bfd5-4f1b-a90f-5d9ee351598e";
		public const string HIDDEN_AT_START_LOCKFILE = "d0cfb00c-19e0-4603-b03b-ef90c55e599b";
		public const string WEB_SERVER_LOCKFILE = "9297b748-11ed-4017-9832-ea819500ab20";

		/// <summary>
		/// Each getter parses its string again on every access.
		/// </summary>
		public static Guid CORE_GUID { get { return Guid.Parse(CORE_LOCKFILE); } }
		public static Guid CORE_LOADED_GUID { get { return Guid.Parse(CORE_LOADED_LOCKFILE); } }
		public static Guid SERVER_DB_GUID { get { return Guid.Parse(SERVER_DB_LOCKFILE); } }
		public static Guid SHELL_GUID { get { return Guid.Parse(SHELL_LOCKFILE); } }
		public static Guid HIDDEN_AT_START_GUID { get { return Guid.Parse(HIDDEN_AT_START_LOCKFILE); } }
		
		/// <summary>
		/// Этот guid - UUID файла, в котором храниться IPv4:IPv6-адрес сервера.
		/// </summary>
		public static Guid WEB_SERVER_GUID { get { return Guid.Parse(WEB_SERVER_LOCKFILE); } }

		/// <summary>
		/// Получить имя lock-файла на основе его Guid.<br/>
		/// Для неизвестного Guid возвращается "unknown".
		/// </summary>
		/// <param name="lockfileGuid"></param>
		/// <returns></returns>
		public static string GetLockFileName(Guid lockfileGuid)
		{
			// Guid.ToString() gives the lowercase hyphenated "D" format. The constants must keep
			// that exact form to match any case here.
			switch (lockfileGuid.ToString())
			{
				// The returned names mix "_GUID" and "_LOCKFILE" suffixes. Callers that compare
				// them must use these exact strings.
				case WEB_CORE_LOCKFILE: return "WEB_CORE_GUID";
				case CORE_LOCKFILE: return "CORE_GUID";
				case CORE_LOADED_LOCKFILE: return "CORE_LOADED_LOCKFILE";
				case SERVER_DB_LOCKFILE: return "SERVER_DB_LOCKFILE";
				case SHELL_LOCKFILE: return "SHELL_LOCKFILE";
				case HIDDEN_AT_START_LOCKFILE: return "HIDDEN_AT_START_LOCKFILE";
				case WEB_SERVER_LOCKFILE: return "WEB_SERVER_LOCKFILE";
			} // switch

			// Any GUID not listed above falls through to here.
			return "unknown";
		} // GetLockFileName

		public static JsonSerializerOptions JSON_SERIALIZER_OPTIONS = new JsonSerializerOptions()
		{
			Encoder = JavaScriptEncoder.Create(UnicodeRanges.BasicLatin, UnicodeRanges.Cyrillic),
			WriteIndented = true,
			Converters =
			{
				new FloatJsonConverter(),
				new DoubleJsonConverter(),
				new DecimalJsonConverter()
			}
		};
	}
}
