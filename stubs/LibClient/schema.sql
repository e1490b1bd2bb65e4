-- Stand-in for the host's core database (called members only): the tables the LibClient stand-in
-- keeps objects, users, rights, links and messages in, and the tables and functions that the
-- project's given report SQL reads. Loading it again changes nothing (setup-db.sh runs it).

-- Object types: GetTypes, GetSortPriorityByType, GetImageByType; name/description/platform_type for the report SQL.
create table if not exists types (
    type text primary key,
    name text not null default '',
    description text not null default '',
    image text not null default '',
    sort_priority integer not null default 0,
    platform_type integer not null default 0
);

create table if not exists prototypes (
    type text not null,
    prototype text not null,
    primary key (type, prototype)
);

-- Objects. params: the object's params as JSON (numbers, strings; uuids and times as text).
-- Users are objects of type 'user': params user_name, surname, patronymic, admin (1/0),
-- begin_dt, end_dt (times), rights (a rights id); password is what CheckUserPassword is given.
-- comp_id: the computer (configdb comp_id); null for global objects, seen from every computer.
create table if not exists objects (
    id uuid primary key,
    type text not null,
    name text not null default '',
    params jsonb not null default '{}',
    comp_id uuid,
    password text
);
create index if not exists objects_type on objects (type);

-- Relations between objects. parent: 1 parent/child (linking is the parent), 2 plain link
-- (data: link data), 3 master/slave, 4 referrer/reference.
create table if not exists links (
    linking_obj_type text not null,
    linking_obj_id uuid not null,
    linked_obj_type text not null,
    linked_obj_id uuid not null,
    parent integer not null,
    data text,
    primary key (linking_obj_id, linked_obj_id, parent)
);
create index if not exists links_linked on links (linked_obj_id);

create table if not exists possible_links (
    linking_obj_type text not null,
    linked_obj_type text not null,
    parent integer not null
);

-- Rights: permissions is ArcUserPermissions JSON (GetRights / GetPermissions).
create table if not exists rights (
    id uuid primary key,
    name text not null default '',
    permissions text not null default '{}'
);

create table if not exists message_groups (
    number integer primary key,
    description text not null default '',
    color integer not null default 0
);

-- Message descriptions by (type, action number).
create table if not exists messages (
    type text not null,
    number integer not null,
    type_message integer not null default 0,
    log integer not null default 1,
    description text not null default '',
    font_color integer not null default 0,
    color integer not null default 0,
    message_group integer not null default 0,
    incident_type_number integer not null default -1,
    primary key (type, number)
);

-- Sent messages (SendMsg). dtime is UTC; id is the message's object; params is JSON text keyed by
-- param index (-2: additional info, -5: actual time in microseconds since 1970).
create table if not exists events_protocol (
    event_id uuid primary key,
    dtime timestamp not null,
    type text not null,
    action integer not null,
    id uuid,
    user_type text,
    user_id uuid,
    params text not null default '',
    msg_flags integer not null default 0,
    comment text not null default '',
    comp_id uuid
);
create index if not exists events_protocol_dtime on events_protocol (dtime);

-- The archive that get_history_by_time reads (moved-out events_protocol rows).
create table if not exists events_history (like events_protocol including all);

create table if not exists incident_types (
    type text primary key,
    number integer not null default 0,
    name text not null default '',
    description text not null default ''
);

create table if not exists incidents (
    id uuid primary key,
    type text not null,
    data text not null default '',
    state bytea,
    user_id uuid,
    dtime timestamp
);

create table if not exists incident_message_links (
    id uuid not null,
    msg_id uuid not null,
    primary key (id, msg_id)
);

create table if not exists t_orion_input (id uuid primary key, type_id integer);
create table if not exists t_orion_output (id uuid primary key, type_id integer);

create or replace function uuid_nil() returns uuid language sql immutable
    as $$ select '00000000-0000-0000-0000-000000000000'::uuid $$;

-- Archived events between two UTC times; max_rows 0: all.
create or replace function get_history_by_time(begin_time timestamp, end_time timestamp, max_rows bigint)
    returns setof events_history language sql stable
    as $$ select * from events_history where dtime between begin_time and end_time
          order by dtime limit nullif(max_rows, 0) $$;

-- The object's param "number" as text, '' when it has none.
create or replace function get_number_object(obj_id uuid, obj_type text) returns text language sql stable
    as $$ select coalesce((select params->>'number' from objects where id = obj_id and type = obj_type), '') $$;

-- The object's param as text, '' when it has none.
create or replace function get_int_value_object(obj_id uuid, obj_type text, param_name text) returns text language sql stable
    as $$ select coalesce((select params->>param_name from objects where id = obj_id and type = obj_type), '') $$;

-- The host's configuration object that the ReportsManager back end looks up.
insert into types (type, name) values ('reports_web', 'reports_web') on conflict do nothing;
insert into objects (id, type, name)
    select '5b0c7e0e-2f7d-4d55-9a4e-8f1f0c3a9d01', 'reports_web', 'reports_web'
    where not exists (select 1 from objects where type = 'reports_web');
