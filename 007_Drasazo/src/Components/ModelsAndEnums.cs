/*
 * Lists feature flags and three answers to a user delete request; members take implicit values
 * from zero, so inserting one renumbers every later member.
 */
namespace Components;

public enum SupportedFeatures
{
    serialization,
    unchangeable_name,
    unchangeable_parent,
    noexportable,
    noimportable,
    query_import_children,
    override_main_icon,
    has_additional_context_menu,
    hide_children_objects,
    cannot_leave_panel,
    invisible_type,
    visible_type,
    changable_name_on_create,
}

public enum QueryUserDelete
{
    qud_impossible_quiet,
    qud_impossible_delete,
    qud_possible_delete
}
