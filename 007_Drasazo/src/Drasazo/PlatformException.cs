/*
 * Defines the exception type for error category 0, together with the numbered error codes of that
 * category and an English message for each. MakeError packs an Errors member and the category byte
 * into an Errc. The constructor that takes an Errc turns its error number back into an Errors
 * member and passes the base class both the Errc and the text from GetMessage. GetError recovers
 * the member from the code returned by the inherited GetErrorCode. The enum's numbers come from
 * declaration order, so one position-derived integer goes out through MakeError and comes back
 * through the casts. Members named *_errors and *_errors_end bound most groups and have no message
 * text of their own.
 */
using System;

namespace Drasazo;

/// <summary>
/// SerializableAttribute is not inherited, so a subclass of this type that needs the same runtime
/// serialization treatment has to carry the attribute itself.
/// </summary>
[System.Serializable]
public class PlatformException : DrasazoException
{
    /// <summary>
    /// This is the category byte for every code this class builds. MakeError writes it into each
    /// Errc, GetErrorCategory reports it, and the default message prints it as "c:0". Because it is
    /// const, its value is copied into referencing assemblies at compile time, so a changed value
    /// only reaches them after they are rebuilt.
    /// </summary>
    public const byte ERROR_CATEGORY = 0;
    
    /// <summary>
    /// Answers the base class's category query with 0 for every instance, whichever constructor
    /// built it. The cast is redundant because the constant is already a byte.
    /// </summary>
    public override byte GetErrorCategory() { return (byte)ERROR_CATEGORY; }
    /// <summary>
    /// GetMessage must be static to be callable here, because a constructor initializer cannot use
    /// instance members. The message comes from casting ec.error straight to Errors, and the
    /// category carried in ec is not consulted. For example, MakeError(Errors.ipc_timeout) yields
    /// error 25, which casts back to ipc_timeout and gives "ipc timeout". A number that names no
    /// member still casts, and then GetMessage's default text is used.
    /// </summary>
    public PlatformException(Errc ec) : base(ec, GetMessage((PlatformException.Errors)ec.error)) { }

    /// <summary>
    /// No Errc is supplied on this path. GetError on such an instance returns whatever the
    /// inherited GetErrorCode yields for message-only construction.
    /// </summary>
    public PlatformException(string message) : base(message) { }

    /// <summary>
    /// Adds an inner exception to the message-only form. Both arguments go to the base constructor
    /// as given, and again no Errc is supplied.
    /// </summary>
    public PlatformException(string message, Exception inner) : base(message, inner) { }
      
    /// <summary>
    /// An explicit enum cast does not check that the number names a member. A code with no matching
    /// member therefore comes back as an unnamed Errors value, which GetMessage reports through its
    /// default branch.
    /// </summary>
    public Errors GetError() { return (Errors)GetErrorCode(); }
      
    /// <summary>
    /// Builds the Errc for a member from the member's position-derived integer and category 0. For
    /// example, MakeError(Errors.bad_any_cast) passes 9 and 0, since bad_any_cast follows eight
    /// members counted from success at 0. The result is the argument the first constructor expects.
    /// </summary>
    public static Errc MakeError(Errors error) { return new Errc((int)error, (byte)ERROR_CATEGORY); }
    
    /// <summary>
    /// Maps a member to fixed English text through one switch, and there are three outcomes. A
    /// message case returns its text. A group marker either returns "" directly or breaks to the
    /// final return of "". Anything without a case goes to default, and that includes
    /// Errors.unknown (1) and numbers outside the enum. The method reads no state, so it can run
    /// inside the constructor's base call.
    /// </summary>
    public static string GetMessage(Errors error) {
        switch (error) {

        // Code 0 maps to the text "success" rather than an empty string, so an exception built
        // from it still carries readable text.
        case Errors.success: return "success";
        case Errors.invalid_iterator: return "invalid iterator";
        case Errors.not_implemented: return "not implemented";
        
        /** logging_t errors */
        case Errors.console_created_twice: return "you can create only one console!";
        // The logging and console members take values 4 to 7. console_created_after_logging states
        // an ordering rule in its text: a console may only be created before logging.
        case Errors.logging_created_twice: return "you can create only one logging!";
        case Errors.no_logging_instance: return "no logging instance in current process!";
        case Errors.console_created_after_logging: return "you can create console only before logging!";

        // The three cast failures, values 8 to 10, sit outside any marker pair.
        case Errors.bad_interface_cast: return "bad interface cast";
        case Errors.bad_any_cast: return "bad any cast";
        case Errors.bad_drasazo_cast: return "bad drasazo cast";

        /** interprocess errors */
        case Errors.ipc_errors: return "";
        // The ipc_errors marker (11) above returns "" explicitly, which gives the same result as
        // the break used by the other markers. The messages from here through
        // ipc_robust_mutex_owner_dead cover values 12 to 28.
        case Errors.ipc_bad_requesting_state: return "ipc error due request to server";
        case Errors.ipc_client_not_ready: return "ipc client not ready";
        case Errors.ipc_client_no_need_reconnect: return "ipc client no need reconnect";
        case Errors.ipc_client_connect_init_fail: return "ipc client connect initialization failed";
        case Errors.ipc_client_bad_connection_state: return "ipc client connect failed";
        case Errors.ipc_create_client_channel_fail: return "ipc create client channel failed";
        case Errors.ipc_client_discarded: return "ipc client discarded";
        case Errors.ipc_client_bad_data: return "ipc client bad data";

        case Errors.ipc_server_not_ready: return "ipc server not ready";
        case Errors.ipc_server_does_not_exists: return "ipc server does not exists";
        case Errors.ipc_server_bad_context: return "ipc server bad context";
        case Errors.ipc_server_simultaneous_partial_transfer: return "ipc server simultaneous partial transfer";

        case Errors.ipc_no_data: return "ipc no data";

        case Errors.ipc_timeout: return "ipc timeout";

        /* IPC_WIN_ */
        case Errors.ipc_win_event_bad_uuid: return "ipc win event bad uuid";
        case Errors.ipc_win_event_create_or_open: return "ipc event create or open";

        /* IPC_MUTEX_ */
        case Errors.ipc_robust_mutex_owner_dead: return "ipc robust mutex owner dead";
        // End markers break out of the switch instead of returning, so control reaches the closing
        // return of "". ipc_errors_end (29) and client_errors (30) both take that path.
        case Errors.ipc_errors_end: break;

        case Errors.client_errors: break;

        // Client messages start at client_no_init (31) and run to
        // client_bad_incident_type_collection, all strictly between client_errors and
        // client_errors_end.
        case Errors.client_no_init: return "client no init";
        case Errors.client_invalid_type: return "client invalid type";
        case Errors.client_invalid_param: return "client invalid param";
        case Errors.client_eof: return "client eof";
        case Errors.client_no_db_singleton: return "client no db singleton";
        case Errors.client_no_scripts_singleton: return "client no scripts singleton";
        case Errors.client_no_scripts_provider: return "client no scripts provider";
        case Errors.client_unknown_scripts_provider: return "client unknown scripts provider";
        case Errors.client_bad_scripts_file: return "client bad scripts file";
        case Errors.client_decode_scripts_file_error: return "client decode scripts file error";
        case Errors.client_ipc_no_init: return "client ipc no init";
        case Errors.client_ipc_bad_answer: return "client ipc bad answer";
        case Errors.client_ipc_bad_alloc: return "client ipc bad alloc";
        case Errors.client_bad_core_object: return "client bad core object";
                
        case Errors.client_bad_params: return "client bad params";
        case Errors.client_bad_string_collection: return "client bad string collection";
        case Errors.client_bad_object_collection: return "client bad object collection";
        case Errors.client_bad_params_collection: return "client bad params collection";
        case Errors.client_bad_rights: return "client bad rights";
        case Errors.client_bad_states: return "client bad states";
        case Errors.client_bad_states_groups: return "client bad states groups";
        case Errors.client_bad_link: return "client bad link";
        case Errors.client_bad_links: return "client bad links";
        case Errors.client_bad_uuid_collection: return "client bad uuid collection";
        case Errors.client_get_comp_name_failed: return "client get comp name failed";
        case Errors.client_param_not_found: return "client param not found";
        case Errors.client_param_incorrect_type: return "client param incorrect type";
        case Errors.client_delete_object_failed: return "client delete object failed";
        case Errors.client_event_not_found: return "client event not found";
        case Errors.client_type_already_exists: return "client type already exists";
        case Errors.client_rights_not_found: return "client rights not found";
        case Errors.client_not_found: return "client not found";
        case Errors.client_create_object_failed: return "client create object failed";
        case Errors.client_bad_msg_params: return "client bad msg params";
        case Errors.client_self_subscribe: return "client self subscribe";
        case Errors.client_object_ext_not_registered: return "client object ext not registered";
        case Errors.client_bad_object_ext: return "client bad object ext";
        case Errors.client_bad_object_ext_collection: return "client bad object ext collection";
        case Errors.client_object_already_subscribed: return "client object already subscribed";
        case Errors.client_object_not_subscribed: return "client object not subscribed";
        case Errors.client_msg_send_failed: return "client msg send failed";
        case Errors.client_invalid_state_group: return "client invalid state group";
        case Errors.client_invalid_state_count: return "client invalid state count";
        case Errors.client_group_out_of_range: return "client group out of range";
        case Errors.client_msg_not_connect: return "client msg not connect";
        case Errors.client_invalid_child_type: return "client invalid child type";

        case Errors.client_no_free: return "client no free";
        case Errors.client_msg_already_sent: return "client msg already sent";

        // client_type_already_exist is a separate member from client_type_already_exists above. It
        // has a different number and its own text, so an equality test on one does not match the
        // other.
        case Errors.client_type_already_exist: return "client type already exist";
        case Errors.client_core_no_init: return "client core no init";
        case Errors.client_bad_states_group: return "client bad states group";
        case Errors.client_bad_state_info: return "client bad state info";

        case Errors.client_bad_client: return "client bad client";
        case Errors.client_bad_binary: return "client bad binary";
        case Errors.client_bad_core: return "client bad core";
        case Errors.client_bad_msg: return "client bad msg";
        case Errors.client_user_not_found: return "client user not found";

        case Errors.client_bad_link_chain: return "client bad link chain";
        case Errors.client_bad_link_chain_collection: return "client bad link chain collection";
        case Errors.client_bad_link_chain_element: return "client bad link chain element";
        case Errors.client_bad_string_table: return "client bad string table";
        case Errors.client_read_only: return "client read only";
        case Errors.client_impossible_link_chain: return "client impossible link chain";

        case Errors.client_bad_incident: return "client bad incident";
        case Errors.client_bad_incident_collection: return "client bad incident collection";
        case Errors.client_invalid_incident_type: return "client invalid incident type";
        case Errors.client_bad_message_group: return "client bad message group";
        case Errors.client_bad_message_group_collection: return "client bad message group collection";
        case Errors.client_bad_msg_description: return "client bad msg description";
        case Errors.client_bad_msg_description_collection: return "client bad msg description collection";
        case Errors.client_message_group_does_not_exist: return "client message group does not exist";
        case Errors.client_message_not_found: return "client message not found";

        case Errors.client_bad_obj_path_entry: return "client bad object path entry";
        case Errors.client_bad_obj_path: return "client bad object path";
        case Errors.client_bad_obj_path_collection: return "client bad object path collection";

        case Errors.client_bad_computer: return "client bad computer";
        case Errors.client_bad_computer_collection: return "client bad computer collection";

        case Errors.client_bad_additional_table_collection: return "client bad addditional table collection";

        case Errors.client_bad_incident_type: return "client bad incident type";
        case Errors.client_bad_incident_type_collection: return "client bad incident type collection";

        // Closes the client block; like the other *_errors_end markers it yields "".
        case Errors.client_errors_end: break;

        /* client_db */
        case Errors.client_db_errors: break;
        // The client_db messages lie between client_db_errors and client_db_errors_end. Their
        // numbers depend on how many members come before them, so a new client member shifts every
        // value from here down.
        case Errors.client_db_no_init: return "client db no init";
        case Errors.client_db_ipc_already_connected: return "client db ipc already connected";
        case Errors.client_db_ipc_bad_alloc: return "client db ipc bad alloc";
        case Errors.client_db_ipc_bad_transact_exec: return "client db ipc bad transact exec";
        case Errors.client_db_ipc_bad_answer: return "client db ipc bad answer";
        case Errors.client_db_ipc_no_answer: return "client db ipc no answer";

        case Errors.client_db_index_out_of_bounds: return "client db index out of bounds";
        case Errors.client_db_bad_type: return "client db bad type";
        case Errors.client_db_bad_field_name: return "client db bad field name";
        case Errors.client_db_bad_recordset: return "client db bad recordset";
        case Errors.client_db_null_recordset: return "client db null recordset";
        case Errors.client_db_closed_recordset: return "client db closed recordset";
        case Errors.client_db_empty_recordset: return "client db empty recordset";
        case Errors.client_db_eof: return "client db eof";
        case Errors.client_db_bof: return "client db bof";

        case Errors.client_db_bad_sql_params: return "client db bad sql params";

        case Errors.client_db_disconnected_subdb: return "client db disconnected subdb";
        case Errors.client_db_bad_subdb: return "client db bad subdb";
        case Errors.client_db_subdb_connect_failed: return "client db subdb connect failed";

        case Errors.client_db_errors_end: break;

        case Errors.server_db_errors: break;

        // The server_db messages occupy the range between server_db_errors and
        // server_db_errors_end. Each text is its member name with the underscores turned into
        // spaces.
        case Errors.server_db_unknown_connect: return "server db unknown connect";
        case Errors.server_db_recordset_null: return "server db recordset null";
        case Errors.server_db_recordset_not_found: return "server db recordset not found";
        case Errors.server_db_query_error: return "server db query error";
        case Errors.server_db_transaction_not_found: return "server db transaction not found";
        case Errors.server_db_transaction_not_begin: return "server db transaction not begin";
        case Errors.server_db_transaction_begin: return "server db transaction begin";
        case Errors.server_db_transaction_commit: return "server db transaction commit";
        case Errors.server_db_transaction_rollback: return "server db transaction rollback";
        case Errors.server_db_transaction_already_open: return "server db transaction already open";
        case Errors.server_db_save_binary: return "server db save binary";
        case Errors.server_db_disconect: return "server db disconect";
        case Errors.server_db_pause: return "server db pause";
        case Errors.server_db_connect_parametes: return "server db connect parametes";
        case Errors.server_db_update_param_null: return "server db update param null";
        case Errors.server_db_delete_obj_has_child: return "server db delete obj has child";
        case Errors.server_db_not_type: return "server db not type";
        case Errors.server_db_delete_obj: return "server db delete obj";
        case Errors.server_db_change_parent: return "server db change parent";
        case Errors.server_db_obj_not_found: return "server db obj not found";
        case Errors.server_db_already_exists: return "server db already exists";
        case Errors.server_db_impossible_link: return "server db impossible link";
        case Errors.server_db_cannot_update: return "server db cannot update";
        case Errors.server_db_get_obj: return "server db get obj";
        case Errors.server_db_create_obj: return "server db create obj";
        case Errors.server_db_to_own_child: return "server db to own child";
        case Errors.server_db_person_not_found: return "server db person not found";
        case Errors.server_db_person_has_right: return "server db person has right";
        case Errors.server_db_too_many_children: return "server db too many children";
        case Errors.server_db_too_many_objects: return "server db too many objects";
        case Errors.server_db_no_link: return "server db no link";
        case Errors.server_db_no_parent: return "server db no parent";
        case Errors.server_db_update_table: return "server db update table";
        case Errors.server_db_computer_not_found: return "server db computer not found";
        case Errors.server_db_nil_local_comp_id: return "server db nil local comp id";

        case Errors.server_db_subdb_not_found: return "server db subdb not found";

        case Errors.server_db_errors_end: break;

        // The gobj_ and msg_ members follow server_db_errors_end with no marker pair of their own,
        // so no *_errors bound encloses them.
        case Errors.gobj_init_failed: return "gobj init failed";
        case Errors.gobj_lock_failed: return "gobj lock failed";
        case Errors.msg_send_bad_message: return "msg send bad message";
        case Errors.msg_param_not_found: return "msg param not found";
        case Errors.msg_param_invalid_type: return "msg param invalid type";
        case Errors.msg_param_get_failed: return "msg param get failed";
        // The core_errors marker sits inline among the message cases. It breaks to the closing
        // return, and the core messages that follow end at core_errors_end.
        case Errors.core_errors: break;
        case Errors.core_add_msg_source: return "core add msg source";
        case Errors.core_source_self_subscribe: return "core source self subscribe";
        case Errors.core_connection_not_found: return "core connection not found";
        case Errors.core_bad_id: return "core bad id";
        case Errors.core_type_not_found: return "core type not found";
        case Errors.core_messages_item_not_found: return "core messages item not found";
        case Errors.core_messages_param_not_found: return "core messages param not found";
        case Errors.core_messages_param_unsupported_type: return "core messages param unsupported type";
        case Errors.core_type_is_not_child: return "core type is not child";
        case Errors.core_user_not_found: return "core user not found";
        case Errors.core_login_failed: return "core login failed";
        case Errors.core_not_logined: return "core not logined";
        case Errors.core_logout_failed: return "core logout failed";
        case Errors.core_sys_param_not_found: return "core sys param not found";
        case Errors.core_object_not_found: return "core object not found";
        case Errors.core_too_many_objects: return "core too many objects";
        case Errors.core_parent_not_found: return "core parent not found";
        case Errors.core_link_not_found: return "core link not found";
        case Errors.core_dependent_table_not_found: return "core dependent table not_found";
        case Errors.core_invalid_param_type: return "core invalid param type";
        case Errors.core_person_not_found: return "core person not found";
        case Errors.core_state_not_found: return "core state not found";
        case Errors.core_rights_not_found: return "core rights not found";
        case Errors.core_user_rights_already_exists: return "core user rights already exists";
        case Errors.core_link_chain_not_found: return "core link chain not found";

        // Several core texts differ from a plain rewrite of the member name, for example the
        // incident link entries spell out "incident-to-object" and "incident-to-message".
        // Searching logs by member name may not find these texts.
        case Errors.core_license_instance_not_exist: return "core license instance in not exist";
        case Errors.core_license_load_failed: return "core license load failed";
        case Errors.core_license_func_import_failed: return "core license functions import failed";
        case Errors.core_incident_not_found: return "core incident not found";
        case Errors.core_incident_obj_link_not_found: return "core incident-to-object link not found";
        case Errors.core_incident_msg_link_not_found: return "core incident-to-message link not found";
        case Errors.core_message_group_not_found: return "core message group not found";
        case Errors.core_msg_description_not_found: return "core message description not found";
        case Errors.core_object_states_not_found: return "core object states not found";
        case Errors.core_incident_type_not_found: return "core incident type not found";

        case Errors.core_invalid_license: return "core invalid license";
        case Errors.core_login_incorrect_password: return "core login incorrect password";
        case Errors.core_login_rights_expired: return "core login rights expired";
        case Errors.core_event_not_found: return "core event not found";
        case Errors.core_type_group_not_found: return "core type group not found";

        // The second marker of the core pair. Like every break case it falls through to the shared
        // empty return.
        case Errors.core_errors_end: break;


        case Errors.aes_errors: break;
        // The aes group has two messages between its markers.
        case Errors.aes_bad_sink: return "aes bad sink";
        case Errors.aes_very_long_key: return "aes very long key";
        case Errors.aes_errors_end: break;

        case Errors.config_db_errors: break;

        // The config_db group covers failures to start and to connect to the server database, with
        // two messages between its markers.
        case Errors.config_db_cannot_start_server_db: return "config db cannot start server db";
        case Errors.config_db_cannot_connect_to_server_db: return "config db cannot connect to server db";
        case Errors.config_db_errors_end: break;

        case Errors.jbi_errors: break;

        // The jbi messages run between jbi_errors and jbi_errors_end. jbi_error_in_jbilcs_file
        // returns its member name with underscores kept rather than spaced text.
        case Errors.jbi_application_singleton_does_not_inited: return "jbi application singleton does not inited";
        case Errors.jbi_error_read_start_script_file: return "jbi error read start script file";
        case Errors.jbi_error_read_end_script_file: return "jbi error read end script file";
        case Errors.jbi_cannot_read_system_type: return "jbi cannot read system type";
        case Errors.jbi_cannot_find_jbi_file: return "jbi cannot find jbi file";
        case Errors.jbi_cannot_find_jbilcs_file: return "jbi cannot find jbilcs file";
        case Errors.jbi_error_in_jbi_file: return "jbi error in jbi file";
        case Errors.jbi_error_in_jbilcs_file: return "jbi_error_in_jbilcs_file";
        case Errors.jbi_bad_db_interface: return "jbi bad db interface";
        case Errors.jbi_no_scripts_singleton: return "jbi no scripts singleton";
        case Errors.jbi_no_scripts_provider: return "jbi no scripts provider";
        case Errors.jbi_unknown_scripts_provider: return "jbi unknown scripts provider";
        case Errors.jbi_bad_scripts_file: return "jbi bad scripts file";
        case Errors.jbi_decode_scripts_file_error: return "jbi decode scripts file error";
        case Errors.jbi_bad_fields_format: return "jbi bad fields format";
        case Errors.jbi_sql_type_not_found: return "jbi sql type not found";
        case Errors.jbi_filesystem_error: return "jbi filesystem error";
        case Errors.jbi_bad_system_private: return "jbi bad system private";
        case Errors.jbi_bad_tar_file: return "jbi bad tar file";
        case Errors.jbi_errors_end: break;


        case Errors.reg_icon_errors: break;
        // The reg_icon group has two messages between its markers.
        case Errors.reg_icon_not_inited: return "reg icon not inited";
        case Errors.reg_icon_invalid_argument: return "reg icon invalid argument";
        case Errors.reg_icon_errors_end: break;

        case Errors.ui_console_errors: break;
        // The ui_console group has three messages between its markers.
        case Errors.ui_console_already_inited: return "ui console already inited";
        case Errors.ui_console_not_inited: return "ui console not inited";
        case Errors.ui_console_invalid_argument: return "ui console invalid argument";
        case Errors.ui_console_errors_end: break;

        case Errors.license_errors: break;
        // The texts of both license members say "license server", which is wording the member
        // names do not carry.
        case Errors.license_init_failed: return "license server init failed";
        case Errors.license_no_init: return "license server not inited";
        case Errors.license_errors_end: break;

        // dm_bad_rect and dm_spec_bad, like the gobj_ and msg_ members, have no bounding markers.
        // Their texts drop the dm prefix.
        case Errors.dm_bad_rect: return "bad rect";
        case Errors.dm_spec_bad: return "bad dm spec instance";

        // errors_end is the last member and returns "" directly. Because it holds the highest
        // number, any larger integer cast to Errors lands in default.
        case Errors.errors_end: return "";

        // Interpolating an enum prints the member name when one matches and the plain number
        // otherwise. Errors.unknown therefore gives "unknown error (c:0, e:unknown)", and
        // (Errors)5000 gives "unknown error (c:0, e:5000)".
        default: return $"unknown error (c:{(byte)ERROR_CATEGORY}, e:{error})";
        }

        // Only the break cases reach this line, and every one of them is a group marker. It
        // returns the same empty text that ipc_errors and errors_end return directly.
        return "";
    }
    
    /// <summary>
    /// The enum is backed by int, so the (int) cast in MakeError and the cast back from ec.error
    /// carry the number unchanged. Only the first four members have explicit values, and each later
    /// member is one more than the one before it. Inserting, removing or reordering a member
    /// therefore renumbers everything after it and changes what any stored or exchanged code means.
    /// </summary>
    public enum Errors :int {
        success = 0,
        /// <summary>
        /// unknown has no case in GetMessage, so its text comes from the default branch.
        /// </summary>
        unknown = 1,

        invalid_iterator = 2,
        not_implemented = 3,

        /** logging_t errors */
        console_created_twice,
        /// <summary>
        /// These continue implicitly from not_implemented (3), so console_created_twice is 4 and
        /// console_created_after_logging is 7.
        /// </summary>
        logging_created_twice,
        no_logging_instance,
        console_created_after_logging,

        bad_interface_cast,
        bad_any_cast,
        bad_drasazo_cast,

        /** interprocess errors */
        ipc_errors,
        /// <summary>
        /// ipc_errors is 11 and ipc_errors_end is 29, so an ipc value v satisfies 11 &lt; v &lt;
        /// 29. Adding a member inside the group moves the end marker and every later value up by
        /// one.
        /// </summary>
        ipc_bad_requesting_state,
        ipc_client_not_ready,
        ipc_client_no_need_reconnect,
        ipc_client_connect_init_fail,
        ipc_client_bad_connection_state,
        ipc_create_client_channel_fail,
        ipc_client_discarded,
        ipc_client_bad_data,

        ipc_server_not_ready,
        ipc_server_does_not_exists,
        ipc_server_bad_context,
        ipc_server_simultaneous_partial_transfer,

        ipc_no_data,

        ipc_timeout,

        /* IPC_WIN_ */
        ipc_win_event_bad_uuid,
        ipc_win_event_create_or_open,

        /* IPC_MUTEX_ */
        ipc_robust_mutex_owner_dead,
        /// <summary>
        /// ipc_errors_end takes 29, one past ipc_robust_mutex_owner_dead (28).
        /// </summary>
        ipc_errors_end,

        /// <summary>
        /// client_errors is 30, directly after ipc_errors_end, so one group's end marker and the
        /// next group's start marker are adjacent numbers.
        /// </summary>
        client_errors,

        /// <summary>
        /// client_no_init is 31, the first client value inside the marker pair.
        /// </summary>
        client_no_init,
        client_invalid_type,
        client_invalid_param,
        client_eof,
        client_no_db_singleton,
        client_no_scripts_singleton,
        client_no_scripts_provider,
        client_unknown_scripts_provider,
        client_bad_scripts_file,
        client_decode_scripts_file_error,
        client_ipc_no_init,
        client_ipc_bad_answer,
        client_ipc_bad_alloc,
        client_bad_core_object,
        
        client_bad_params,
        client_bad_string_collection,
        client_bad_object_collection,
        client_bad_params_collection,
        client_bad_rights,
        client_bad_states,
        client_bad_states_groups,
        client_bad_link,
        client_bad_links,
        client_bad_uuid_collection,
        client_get_comp_name_failed,
        client_param_not_found,
        client_param_incorrect_type,
        client_delete_object_failed,
        client_event_not_found,
        client_type_already_exists,
        client_rights_not_found,
        client_not_found,
        client_create_object_failed,
        client_bad_msg_params,
        client_self_subscribe,
        client_object_ext_not_registered,
        client_bad_object_ext,
        client_bad_object_ext_collection,
        client_object_already_subscribed,
        client_object_not_subscribed,
        client_msg_send_failed,
        client_invalid_state_group,
        client_invalid_state_count,
        client_group_out_of_range,
        client_msg_not_connect,
        client_invalid_child_type,

        client_no_free,
        client_msg_already_sent,

        client_type_already_exist,
        client_core_no_init,
        client_bad_states_group,
        client_bad_state_info,

        client_bad_client,
        client_bad_binary,
        client_bad_core,
        client_bad_msg,
        client_user_not_found,

        client_bad_link_chain,
        client_bad_link_chain_collection,
        client_bad_link_chain_element,
        client_bad_string_table,
        client_read_only,
        client_impossible_link_chain,

        client_bad_incident,
        client_bad_incident_collection,
        client_invalid_incident_type,
        client_bad_message_group,
        client_bad_message_group_collection,
        client_bad_msg_description,
        client_bad_msg_description_collection,
        client_message_group_does_not_exist,
        client_message_not_found,

        client_bad_obj_path_entry,
        client_bad_obj_path,
        client_bad_obj_path_collection,

        client_bad_computer,
        client_bad_computer_collection,

        client_bad_additional_table_collection,

        client_bad_incident_type,
        client_bad_incident_type_collection,

        /// <summary>
        /// Everything between client_errors and this marker is a client code.
        /// </summary>
        client_errors_end,

        /* client_db */
        client_db_errors,
        /// <summary>
        /// client_db_errors_end comes immediately after the client range closes, and the client_db
        /// codes lie between these two markers.
        /// </summary>
        client_db_no_init,
        client_db_ipc_already_connected,
        client_db_ipc_bad_alloc,
        client_db_ipc_bad_transact_exec,
        client_db_ipc_bad_answer,
        client_db_ipc_no_answer,

        client_db_index_out_of_bounds,
        client_db_bad_type,
        client_db_bad_field_name,
        client_db_bad_recordset,
        client_db_null_recordset,
        client_db_closed_recordset,
        client_db_empty_recordset,
        client_db_eof,
        client_db_bof,

        client_db_bad_sql_params,

        client_db_disconnected_subdb,
        client_db_bad_subdb,
        client_db_subdb_connect_failed,

        client_db_errors_end,

        /// <summary>
        /// The server_db members lie between this marker and server_db_errors_end, after the
        /// client_db range.
        /// </summary>
        server_db_errors,

        server_db_unknown_connect,
        server_db_recordset_null,
        server_db_recordset_not_found,
        server_db_query_error,
        server_db_transaction_not_found,
        server_db_transaction_not_begin,
        server_db_transaction_begin,
        server_db_transaction_commit,
        server_db_transaction_rollback,
        server_db_transaction_already_open,
        server_db_save_binary,
        server_db_disconect,
        server_db_pause,
        server_db_connect_parametes,
        server_db_update_param_null,
        server_db_delete_obj_has_child,
        server_db_not_type,
        server_db_delete_obj,
        server_db_change_parent,
        server_db_obj_not_found,
        server_db_already_exists,
        server_db_impossible_link,
        server_db_cannot_update,
        server_db_get_obj,
        server_db_create_obj,
        server_db_to_own_child,
        server_db_person_not_found,
        server_db_person_has_right,
        server_db_too_many_children,
        server_db_too_many_objects,
        server_db_no_link,
        server_db_no_parent,
        server_db_update_table,
        server_db_computer_not_found,
        server_db_nil_local_comp_id,

        server_db_subdb_not_found,

        server_db_errors_end,

        /// <summary>
        /// The gobj_ and msg_ members are numbered in sequence after server_db_errors_end but sit
        /// outside any marker pair.
        /// </summary>
        gobj_init_failed,
        gobj_lock_failed,

        msg_send_bad_message,
        msg_param_not_found,
        msg_param_invalid_type,
        msg_param_get_failed,

        /// <summary>
        /// The core_errors marker comes right after msg_param_get_failed, and the core codes run
        /// until core_errors_end.
        /// </summary>
        core_errors,
        core_add_msg_source,
        core_source_self_subscribe,
        core_connection_not_found,
        core_bad_id,
        core_type_not_found,
        core_messages_item_not_found,
        core_messages_param_not_found,
        core_messages_param_unsupported_type,
        core_type_is_not_child,
        core_user_not_found,
        core_login_failed,
        core_not_logined,
        core_logout_failed,
        core_sys_param_not_found,
        core_object_not_found,
        core_too_many_objects,
        core_parent_not_found,
        core_link_not_found,
        core_dependent_table_not_found,
        core_invalid_param_type,
        core_person_not_found,
        core_state_not_found,
        core_rights_not_found,
        core_user_rights_already_exists,
        core_link_chain_not_found,

        core_license_instance_not_exist,
        core_license_load_failed,
        core_license_func_import_failed,
        core_incident_not_found,
        core_incident_obj_link_not_found,
        core_incident_msg_link_not_found,
        core_message_group_not_found,
        core_msg_description_not_found,
        core_object_states_not_found,
        core_incident_type_not_found,
        
        core_invalid_license,
        core_login_incorrect_password,
        core_login_rights_expired,
        core_event_not_found,
        core_type_group_not_found,
        core_errors_end,

        /// <summary>
        /// aes_errors opens a two-member group that closes at aes_errors_end.
        /// </summary>
        aes_errors,
        aes_bad_sink,
        aes_very_long_key,
        aes_errors_end,

        /// <summary>
        /// config_db_errors opens a two-member group.
        /// </summary>
        config_db_errors,
        config_db_cannot_start_server_db,
        config_db_cannot_connect_to_server_db,
        config_db_errors_end,

        /// <summary>
        /// The jbi group spans nineteen members between this marker and jbi_errors_end.
        /// </summary>
        jbi_errors,
        jbi_application_singleton_does_not_inited,
        jbi_error_read_start_script_file,
        jbi_error_read_end_script_file,
        jbi_cannot_read_system_type,
        jbi_cannot_find_jbi_file,
        jbi_cannot_find_jbilcs_file,
        jbi_error_in_jbi_file,
        jbi_error_in_jbilcs_file,
        jbi_bad_db_interface,
        jbi_no_scripts_singleton,
        jbi_no_scripts_provider,
        jbi_unknown_scripts_provider,
        jbi_bad_scripts_file,
        jbi_decode_scripts_file_error,
        jbi_bad_fields_format,
        jbi_sql_type_not_found,
        jbi_filesystem_error,
        jbi_bad_system_private,
        jbi_bad_tar_file,
        jbi_errors_end,

        /// <summary>
        /// reg_icon_errors brackets two members.
        /// </summary>
        reg_icon_errors,
        reg_icon_not_inited,
        reg_icon_invalid_argument,
        reg_icon_errors_end,

        /// <summary>
        /// ui_console_errors brackets three members.
        /// </summary>
        ui_console_errors,
        ui_console_already_inited,
        ui_console_not_inited,
        ui_console_invalid_argument,
        ui_console_errors_end,

        /// <summary>
        /// license_errors brackets two members.
        /// </summary>
        license_errors,
        license_init_failed,
        license_no_init,
        license_errors_end,

        /// <summary>
        /// These two members follow license_errors_end without markers.
        /// </summary>
        dm_bad_rect,
        dm_spec_bad,

        /// <summary>
        /// errors_end is the highest value in the enum. A member added before it raises its number
        /// by one.
        /// </summary>
        errors_end
    }
}
