/*
 * Defines the exception type and error catalogue for the Components area, where each failure is an
 * Errors value paired with the fixed category 1 and carried as an Errc. MakeError turns an Errors
 * value into an Errc, the Errc constructor turns such a pair back into an exception whose text
 * comes from GetMessage, and GetError recovers the typed value from the stored integer code. Codes
 * are plain integers taken from enum declaration order, so the category byte and that numbering
 * together identify a failure.
 */
using static Drasazo.ComponentsException;

namespace Drasazo
{
    // Generated C# part of Components API
    [System.Serializable]
    public class ComponentsException : DrasazoException
    {
        /// <summary>
        /// Category byte written into every Errc built by MakeError and returned by
        /// GetErrorCategory; it marks an Errc's integer code as belonging to the Errors enum below,
        /// and GetMessage prints it in its fallback text as "c:1".
        /// </summary>
        public const byte ERROR_CATEGORY = 1;

        /// <summary>
        /// Returns the constant rather than a stored value, so every instance reports category 1,
        /// including those built from a message alone with no Errc.
        /// </summary>
        public override byte GetErrorCategory()
        {
            return ERROR_CATEGORY;
        }

        /// <summary>
        /// Passes ec on unchanged and picks the message by casting ec.error to Errors; the category
        /// inside ec is not consulted when choosing the text. GetMessage is static, which is what
        /// allows it to run before the base constructor. Example: ec.error 4 casts to
        /// console_created_twice and yields "you can create only one console!".
        /// </summary>
        public ComponentsException(Errc ec) : base(ec, GetMessage((Errors)ec.error))
        {
        }

        /// <summary>
        /// Message-only form: no Errc is supplied here, so the code later returned by GetErrorCode
        /// is whatever the base class holds for this case, while GetErrorCategory still returns 1.
        /// </summary>
        public ComponentsException(string message) : base(message)
        {
        }

        /// <summary>
        /// Wraps another exception under a custom message; like the message-only form it supplies
        /// no Errc.
        /// </summary>
        public ComponentsException(string message, System.Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Recovers the typed code by casting the base class's integer code. The cast never throws,
        /// so a number outside the enum comes back as an unnamed Errors value, which GetMessage
        /// renders through its default branch.
        /// </summary>
        public Errors GetError()
        {
            return (Errors)GetErrorCode();
        }

        /// <summary>
        /// Values follow declaration order, starting at success = 0 and rising by one per entry, so
        /// inserting or reordering entries renumbers every later entry and changes the meaning of
        /// codes already stored in an Errc. For example invalid_iterator is 2,
        /// console_created_twice is 4, and the last entry, reports_operation_failed, is 110.
        /// </summary>
        public enum Errors
        {
            success = 0,
            /// <summary>
            /// unknown (1) has no case in GetMessage, so its text comes from the default branch:
            /// "unknown error (c:1, e:unknown)".
            /// </summary>
            unknown,
            invalid_iterator,
            not_implemented,
            console_created_twice,
            core_object_params_number_type_not_implemented,
            msg_empty_params,
            /// <summary>
            /// Import errors occupy codes 7 to 13.
            /// </summary>
            import_object_bad,
            import_collection_bad,
            bad_import_link,
            import_apc_out_of_range,
            import_invalid_param,
            import_invalid_type,
            import_coll_eof,
            /// <summary>
            /// The cm entries occupy codes 14 to 26.
            /// </summary>
            cm_bad_interface,
            cm_plugin_bad,
            cm_plugin_init_visual_error,
            cm_plugin_load_params_error,
            cm_plugin_apply_params_error,
            cm_plugin_verification_params_error,
            cm_plugin_get_default_new_object_params_error,
            cm_plugin_visual_bad,
            cm_bad_action,
            cm_bad_actions,
            cm_reverse_path_collection_bad,
            cm_reverse_path_item_bad,
            cm_reverse_path_coll_eof,
            /// <summary>
            /// Codes 27 to 76 form the ws group, which includes no_ws_widget at 41 despite its
            /// different prefix.
            /// </summary>
            ws_unknown_feature,
            ws_plugin_bad,
            ws_plugin_not_loaded,
            ws_plugin_manager_bad,
            ws_ability_bad,
            ws_ability_coll_bad,
            ws_ability_coll_eof,
            ws_ability_entity_bad,
            ws_ability_entity_coll_bad,
            ws_ability_entity_coll_eof,
            ws_ability_info_bad,
            ws_ability_info_coll_bad,
            ws_ability_info_coll_eof,
            ws_widget_bad,
            no_ws_widget,
            ws_transport_init,
            ws_repository_init,
            ws_object_ext_init,
            ws_bad_extension,
            ws_pixmap_cache_no_image,
            ws_proxy_tree_bad,
            ws_proxy_tree_enumerator_bad,
            ws_proxy_tree_eof,
            ws_proxy_tree_params_eof,
            ws_proxy_tree_params_read_only,
            ws_proxy_tree_no_params,
            ws_proxy_tree_bad_type_name,
            ws_proxy_tree_no_parent,
            ws_proxy_tree_index_out_of_bounds,
            ws_proxy_tree_invalid_param,
            ws_proxy_tree_root_no_data,
            ws_proxy_tree_no_user_data,
            ws_proxy_tree_no_states,
            ws_proxy_tree_no_state,
            ws_proxy_tree_states_read_only,
            ws_proxy_tree_additional_table_bad,
            ws_proxy_tree_coll_bad,
            ws_proxy_tree_coll_eof,
            ws_proxy_tree_invalid_proxy_node_bind,
            ws_proxy_subscribe_coll_eof,
            ws_proxy_subscribe_by_action_coll_eof,
            ws_proxy_subscribe_by_action_coll_bad,
            ws_subscribe_pair_bad,
            ws_filtering_object_bad,
            ws_state_info_groups_not_found,
            ws_state_info_group_not_found,
            ws_bad_layout,
            ws_state_info_bad,
            ws_timer_fun_obj_bad,
            ws_select_fun_obj_bad,
            /// <summary>
            /// Shortcut errors are 77 to 79.
            /// </summary>
            shortcut_bad,
            shortcut_coll_bad,
            shortcut_coll_eof,
            /// <summary>
            /// History server errors are 80 to 83.
            /// </summary>
            history_server_no_scripts_singleton,
            history_server_no_scripts_provider,
            history_server_decode_scripts_file_error,
            history_server_failed,
            /// <summary>
            /// Video errors are 84 to 87. GetMessage lists two of them in a different order, which
            /// has no effect because a switch matches by value.
            /// </summary>
            video_client_create_failed_with_unknown_exception,
            video_unknown_camera_type,
            video_unknown_remote_command,
            video_unknown_camera_state,
            /// <summary>
            /// Audio errors are 88 and 89.
            /// </summary>
            audio_no_decoder,
            audio_no_file,
            /// <summary>
            /// License errors run from 90 to 106.
            /// </summary>
            license_client_bad_core,
            license_client_init_failed,
            license_client_bad_context,
            license_client_bad,
            license_client_singleton_no_instance,
            license_client_bad_request,
            license_client_bad_response,
            license_request_error,
            license_empty_request,
            license_handshake_state_invalid,
            license_request_format_broken,
            license_request_base64_error,
            license_request_aes_error,
            license_aes_key_invalid,
            license_rsa_fixed_decrypt_error,
            license_get_licenses_error,
            license_singleton_no_instance,
            /// <summary>
            /// Report errors run from 107 to 110.
            /// </summary>
            reports_bad_report,
            reports_bad_report_factory,
            reports_bad_report_interface,
            reports_operation_failed,
        };

        /// <summary>
        /// Builds the pair that the Errc constructor above consumes: the enum's integer value plus
        /// category 1. Example: MakeError(Errors.audio_no_file) gives code 89 with category 1.
        /// </summary>
        public static Errc MakeError(Errors error)
        {
            return new Errc((int) error, ERROR_CATEGORY);
        }

        /// <summary>
        /// Maps each code to fixed text through a switch. Case order does not matter, and any value
        /// without a case, including unknown and integers outside the enum, falls through to the
        /// default branch. The text is not always the name spelled out;
        /// ws_proxy_tree_invalid_proxy_node_bind, for example, reads "proxy node has no real node
        /// bind".
        /// </summary>
        public static string GetMessage(Errors error)
        {
            switch (error)
            {
                // success has its own text, so code 0 never reaches the fallback.
                case Errors.success:
                    return "success";
                case Errors.invalid_iterator:
                    return "invalid iterator";
                case Errors.not_implemented:
                    return "not implemented";
                case Errors.console_created_twice:
                    return "you can create only one console!";
                case Errors.core_object_params_number_type_not_implemented:
                    return "[core object params] 'number' parameter's type isn't implemented";
                case Errors.msg_empty_params:
                    return "message params is empty";
                case Errors.import_object_bad:
                    return "bad import object";
                case Errors.import_collection_bad:
                    return "bad import collection";
                case Errors.bad_import_link:
                    return "bad import link";
                case Errors.import_apc_out_of_range:
                    return "import apc out of range";
                case Errors.import_invalid_param:
                    return "invalid import param";
                case Errors.import_invalid_type:
                    return "invalid import type";
                case Errors.import_coll_eof:
                    return "import coll eof";
                case Errors.cm_bad_interface:
                    return "bad cm interface";
                case Errors.cm_plugin_bad:
                    return "bad cm plugin";
                case Errors.cm_plugin_init_visual_error:
                    return "cm plugin init error";
                case Errors.cm_plugin_load_params_error:
                    return "cm plugin load params error";
                case Errors.cm_plugin_apply_params_error:
                    return "cm plugin apply params error";
                case Errors.cm_plugin_verification_params_error:
                    return "cm plugin verification params error";
                case Errors.cm_plugin_get_default_new_object_params_error:
                    return "cm plugin get default new object params error";
                case Errors.cm_plugin_visual_bad:
                    return "bad visual cm plugin";
                case Errors.cm_bad_action:
                    return "bad action cm plugin";
                case Errors.cm_bad_actions:
                    return "bad actions cm plugin";
                case Errors.cm_reverse_path_collection_bad:
                    return "bad reverse path collection";
                case Errors.cm_reverse_path_item_bad:
                    return "bad reverse path item";
                case Errors.cm_reverse_path_coll_eof:
                    return "reverse path coll eof";
                case Errors.ws_unknown_feature:
                    return "ws unknown feature";
                case Errors.ws_plugin_bad:
                    return "bad ws plugin";
                case Errors.ws_plugin_not_loaded:
                    return "ws plugin not loaded";
                case Errors.ws_plugin_manager_bad:
                    return "bad ws plugin manager";
                case Errors.ws_ability_bad:
                    return "bad ws ability";
                case Errors.ws_ability_coll_bad:
                    return "bad ws ability collection";
                case Errors.ws_ability_coll_eof:
                    return "ws ability collection eof";
                case Errors.ws_ability_entity_bad:
                    return "bad ws ability entity";
                case Errors.ws_ability_entity_coll_bad:
                    return "bad ws ability entity collection";
                case Errors.ws_ability_entity_coll_eof:
                    return "ws ability entity collection eof";
                case Errors.ws_ability_info_bad:
                    return "bad ws ability info";
                case Errors.ws_ability_info_coll_bad:
                    return "ws ability info collection bad";
                case Errors.ws_ability_info_coll_eof:
                    return "ws ability info collection eof";
                case Errors.ws_widget_bad:
                    return "bad ws widget";
                case Errors.no_ws_widget:
                    return "no ws widget";
                case Errors.ws_transport_init:
                    return "init ws transport";
                case Errors.ws_repository_init:
                    return "init ws repository";
                case Errors.ws_object_ext_init:
                    return "init ws object ext";
                case Errors.ws_bad_extension:
                    return "bad ws extension";
                case Errors.ws_pixmap_cache_no_image:
                    return "ws pixmap cache has no image";
                case Errors.ws_proxy_tree_bad:
                    return "bad ws proxy tree";
                case Errors.ws_proxy_tree_enumerator_bad:
                    return "bad ws proxy tree enumerator";
                case Errors.ws_proxy_tree_eof:
                    return "ws proxy tree eof";
                case Errors.ws_proxy_tree_params_eof:
                    return "ws proxy tree params eof";
                case Errors.ws_proxy_tree_params_read_only:
                    return "ws proxy tree params is read only";
                case Errors.ws_proxy_tree_no_params:
                    return "ws proxy tree has no params";
                case Errors.ws_proxy_tree_bad_type_name:
                    return "ws proxy tree bad type name";
                case Errors.ws_proxy_tree_no_parent:
                    return "ws proxy tree has no parent";
                case Errors.ws_proxy_tree_index_out_of_bounds:
                    return "ws proxy tree index out of bounds";
                case Errors.ws_proxy_tree_invalid_param:
                    return "ws proxy tree invalid param";
                case Errors.ws_proxy_tree_root_no_data:
                    return "ws proxy tree root no data";
                case Errors.ws_proxy_tree_no_user_data:
                    return "ws proxy tree has no user data";
                case Errors.ws_proxy_tree_no_states:
                    return "ws proxy tree has no states";
                case Errors.ws_proxy_tree_no_state:
                    return "ws proxy tree has no state";
                case Errors.ws_proxy_tree_states_read_only:
                    return "ws proxy tree states is read only";
                case Errors.ws_proxy_tree_additional_table_bad:
                    return "bad ws proxy tree additional table";
                case Errors.ws_proxy_tree_coll_bad:
                    return "bad ws proxy tree collection";
                case Errors.ws_proxy_tree_coll_eof:
                    return "ws proxy tree collection eof";
                case Errors.ws_proxy_tree_invalid_proxy_node_bind:
                    return "proxy node has no real node bind";
                case Errors.ws_proxy_subscribe_coll_eof:
                    return "ws proxy tree subscribe collection eof";
                case Errors.ws_proxy_subscribe_by_action_coll_eof:
                    return "ws proxy tree subscribe by action collection eof";
                case Errors.ws_proxy_subscribe_by_action_coll_bad:
                    return "ws proxy tree subscribe by action collection bad";
                case Errors.ws_subscribe_pair_bad:
                    return "bad ws subscribe";
                case Errors.ws_filtering_object_bad:
                    return "bad ws filtering object";
                case Errors.ws_state_info_groups_not_found:
                    return "state groups info not found";
                case Errors.ws_state_info_group_not_found:
                    return "state group info not found";
                case Errors.ws_bad_layout:
                    return "ws bad layout";
                case Errors.ws_state_info_bad:
                    return "ws bad state info";
                case Errors.ws_timer_fun_obj_bad:
                    return "ws bad timer functional object";
                case Errors.ws_select_fun_obj_bad:
                    return "ws bad selector functional object";
                case Errors.shortcut_bad:
                    return "bad shortcut";
                case Errors.shortcut_coll_bad:
                    return "bad shortcut collection";
                case Errors.shortcut_coll_eof:
                    return "shortcut collection eof";
                case Errors.history_server_no_scripts_singleton:
                    return "history server has no scripts singleton";
                case Errors.history_server_no_scripts_provider:
                    return "history server has no scripts provider";
                case Errors.history_server_decode_scripts_file_error:
                    return "history server decode scripts file error";
                case Errors.history_server_failed:
                    return "history server failed";
                case Errors.video_unknown_camera_type:
                    return "video unknown camera type";
                case Errors.video_client_create_failed_with_unknown_exception:
                    return "video client create failed with unknown exception";
                case Errors.video_unknown_remote_command:
                    return "video unknown remote command";
                case Errors.video_unknown_camera_state:
                    return "video unknown camera state";
                case Errors.audio_no_decoder:
                    return "audio no decoder";
                case Errors.audio_no_file:
                    return "audio no file";
                case Errors.license_client_bad_core:
                    return "license client bad core";
                case Errors.license_client_init_failed:
                    return "license client initfailed";
                case Errors.license_client_bad_context:
                    return "license client bad context";
                case Errors.license_client_bad:
                    return "license client bad";
                case Errors.license_client_singleton_no_instance:
                    return "singleton of license client has no instance";
                case Errors.license_client_bad_request:
                    return "license client bad request";
                case Errors.license_client_bad_response:
                    return "license client bad response";
                case Errors.license_request_error:
                    return "license request error";
                case Errors.license_empty_request:
                    return "license empty request";
                case Errors.license_handshake_state_invalid:
                    return "license state of handshake invalid";
                case Errors.license_request_format_broken:
                    return "license request has broken format";
                case Errors.license_request_base64_error:
                    return "license error due decode base64 request phase";
                case Errors.license_request_aes_error:
                    return "license error due decode aes request phase";
                case Errors.license_aes_key_invalid:
                    return "license aes key is invalid";
                case Errors.license_rsa_fixed_decrypt_error:
                    return "license fixed rsa decryption failed";
                case Errors.license_get_licenses_error:
                    return "license error getting licenses information";
                case Errors.license_singleton_no_instance:
                    return "license singleton has no instance";
                case Errors.reports_bad_report:
                    return "bad report object";
                case Errors.reports_bad_report_factory:
                    return "reports factory not initialized";
                case Errors.reports_bad_report_interface:
                    return "report interface not specified";
                case Errors.reports_operation_failed:
                    return "reports operation failed";
                default:
                    // Fallback text: the category byte converts to "1", and the enum converts to
                    // its name when one is defined or to its number otherwise. So (Errors)200
                    // gives "unknown error (c:1, e:200)".
                    return "unknown error (c:" + System.Convert.ToString(ERROR_CATEGORY) + ", e:" + System.Convert.ToString(error) + ")";
            }
        }
    }
}
