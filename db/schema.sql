-- selraria database for PostgreSQL 15, reached by the pages through the SQL Server stand-in
-- (stubs/sqlserver). Tables and columns are the ones the pages' SQL names, with types as the
-- pages use the values; the functions and the operator below give PostgreSQL the SQL Server
-- (and Oracle) built-ins that the pages' SQL calls; the two procedures are written from their
-- callers. Loaded into an empty database with psql -v ON_ERROR_STOP=1, before seed.sql.

-- public.to_date below must be found before pg_catalog.to_date (which drops the time of day).
do $$ begin
  execute format('alter database %I set search_path = public, pg_catalog', current_database());
end $$;
set search_path = public, pg_catalog;

------------------------------------------------------------------------------------------------
-- common system
------------------------------------------------------------------------------------------------

create table t_system_info (
  id          serial primary key,
  content     text,
  custom      varchar(200),
  sn          varchar(200),   -- licence key (DES, hex); empty = trial
  num         varchar(200),   -- DES-encrypted trial marker
  start       varchar(200),   -- DES-encrypted date of the first login
  if_use      varchar(10),    -- '1': the forgotten-password link is shown
  email       varchar(100),
  email_user  varchar(100),
  email_pwd   varchar(100),
  email_smtp  varchar(100),
  email_port  varchar(10)
);

create table t_system_department (
  id          serial primary key,
  parent_id   int default 0,
  dept_name   varchar(100),
  sort_id     varchar(20)     -- written as text, may be ''
);

create table t_system_person (
  id               serial primary key,
  per_id           varchar(50) not null unique,
  per_name         varchar(100),
  sex              varchar(10),
  pwd              varchar(100),            -- plain text, compared as typed at login
  dept_id          int,
  duty             varchar(100),
  duty_type        varchar(50),
  tel              varchar(50),
  work_time        varchar(20),             -- 'yyyy-mm-dd'; the year is cut from its first 4 characters
  manager_dept_id  varchar(500),            -- comma list of department ids
  manager_per_id   varchar(500)             -- comma list of person ids
);

create table t_system_baseinfo (
  id          serial primary key,
  info_type   varchar(50),
  info_code   varchar(50),
  info_name   varchar(100),
  info_desc   varchar(200),
  sort_id     varchar(20),    -- written as text, may be ''
  parent_id   int default 0   -- the tree of the 设备类别 rows (t_eq_type)
);

create table t_system_role_user (
  id          serial primary key,
  role_id     int,            -- t_system_baseinfo.id of a 角色类型 row
  per_id      varchar(50)
);

create table t_system_menu (
  id          serial primary key,
  parent_id   int default 0,
  menu_name   varchar(100),
  url         varchar(200),
  sort_id     varchar(20)     -- new menus are inserted with sort_id ''
);

create table t_system_role_right (
  id          serial primary key,
  role_id     int,
  menu_id     int,
  if_modify   int default 0,
  if_query    int default 0
);

create table t_system_user_right (
  id          serial primary key,
  per_id      varchar(50),
  menu_id     int,
  if_modify   int default 0,
  if_query    int default 0
);

------------------------------------------------------------------------------------------------
-- leave
------------------------------------------------------------------------------------------------

-- ids are the ids of the 假期类型 rows in t_system_baseinfo (the pages use both as hd_id)
create table t_kq_holiday_set (
  id          serial primary key,
  hd_name     varchar(100),
  flow_id     int             -- t_system_baseinfo.id of a 审批流程 row = t_kq_flow_define.flow_id
);
create view t_holiday_set as select * from t_kq_holiday_set;

create table t_kq_flow_define (
  id                  serial primary key,
  flow_id             int,
  cur_role            varchar(50),
  cur_approve_state   varchar(10),
  next_role           varchar(50),
  next_approve_state  varchar(10),
  condition           varchar(200)  -- 'expr;next_state;next_role', expr tested on the days ('<=3', or '>1,<=3')
);

create table t_person_holiday (
  id          serial primary key,
  per_id      varchar(50),
  nian        varchar(10),    -- year
  hd_id       int,
  hd_days     numeric(10,2) default 0,
  hd_times    int default 0,
  use_days    numeric(10,2) default 0,
  use_times   int default 0,
  s_date      timestamp,
  e_date      timestamp,
  memo        varchar(500)
);
create view t_kq_person_holiday as select h.*, h.nian as year from t_person_holiday h;

create table t_holiday_apply (
  id                serial primary key,
  per_id            varchar(50),
  dept_id           int,
  hd_id             int,
  apply_date        timestamp,
  s_date            timestamp,
  e_date            timestamp,
  apply_days        numeric(10,2) default 0,
  approve_days      numeric(10,2) default 0,
  real_days         numeric(10,2),
  reason            varchar(500),
  creater           varchar(50),
  create_date       timestamp,
  approve_state     int,            -- 审批状态 info_code: 1 saved, 2 in approval, 3 approved, 4 rejected
  cur_approve_role  varchar(50),
  cur_approve_man   varchar(50),
  next_approve_man  varchar(50),
  all_approve_man   varchar(1000),  -- ',a,b' list of everyone who acted
  approve_end_date  timestamp,
  hd_cancel         int not null default 0,
  cancel_man        varchar(50),
  cancel_oper_date  timestamp,
  cancel_date       timestamp
);
create view t_kq_holiday_apply as select * from t_holiday_apply;

create table t_holiday_approve (
  id            serial primary key,
  apply_id      int,
  approve_man   varchar(50),
  approve_date  timestamp,
  note          varchar(500),
  actions       int             -- 1 submitted/approved, 2 rejected
);

create table t_nxj (
  id        serial primary key,
  min1      numeric(10,2),      -- years of service from
  max1      numeric(10,2),      -- to (exclusive)
  jq_days   numeric(10,2),      -- days of annual leave
  memo      varchar(200)
);

create table t_kq_authorize_agent (
  id                     serial primary key,
  per_id                 varchar(50),
  authorized_id          varchar(50),
  s_date                 timestamp,
  e_date                 timestamp,
  creater                varchar(50),
  original_role          varchar(500),   -- comma list of role ids
  original_kq_dept       varchar(500),
  original_manager_dept  varchar(500)
);

create table t_kq_log (
  id        serial primary key,
  per_id    varchar(50),
  log_date  timestamp,
  eq_desc   varchar(200),
  flag      int default 0,
  apply_id  int
);

------------------------------------------------------------------------------------------------
-- patrol
------------------------------------------------------------------------------------------------

-- The equipment types are one list under two names: the tree of eq_type_list/eq_type_edit
-- (t_eq_type) and the 设备类别 base data that equipment rows point at (eq_edit, eq_grid, imp_eq).
-- t_eq_type is a view on those base data rows; an insert into it makes a 设备类别 row.
create view t_eq_type as
  select id, parent_id, info_name as type_name, sort_id, info_type
    from t_system_baseinfo where info_type = '设备类别';
alter view t_eq_type alter column info_type set default '设备类别';

create table t_eqbaseinfo (
  id          serial primary key,
  eq_id       varchar(50),
  eq_name     varchar(100),
  eq_desc     varchar(500),
  card_id     varchar(50),
  card_no     varchar(50),
  card_state  varchar(20),
  eq_type     int             -- t_system_baseinfo.id (设备类别) = t_eq_type.id
);

create table t_eqitem (
  id             serial primary key,
  eq_id          varchar(50),
  item_name      varchar(100),
  default_value  varchar(100)
);

create table t_route_eq (
  id        serial primary key,
  route_id  int,              -- t_system_baseinfo.id (巡检路线)
  eq_id     varchar(50),
  sort_id   int default 0
);

create table t_class (
  id          serial primary key,
  class_name  varchar(50),
  on_time     varchar(20),
  off_time    varchar(20),
  on_type     int default 0,  -- -1 yesterday, 0 today, 1 tomorrow
  off_type    int default 0
);

create table t_plan (
  id        serial primary key,
  dept_id   int,
  class_id  int,              -- t_system_baseinfo.id (班次)
  route_id  int,              -- t_system_baseinfo.id (巡检路线)
  times     int default 0
);

create table t_patrol_record (
  id                  serial primary key,
  record_id           int,
  per_id              varchar(50),
  dept_id             int,
  class_id            int,
  route_id            int,
  patrol_date         timestamp,
  times               int default 0,
  patrol_num          int default 0,
  route_eq_num        int default 0,
  route_eq_num_total  int default 0,
  class_eq_num_total  int default 0
);

create table t_patrol_record_mx (
  id           serial primary key,
  record_id    int,
  eq_id        varchar(50),
  patrol_time  timestamp,
  is_unusual   int default 0,
  memo         varchar(1000),
  pic_name     varchar(200)
);

create table t_patrol_data (
  id           serial primary key,
  per_id       varchar(50),
  eq_id        varchar(50),
  class_id     int,             -- t_class.id
  patrol_date  timestamp,
  record_id    int              -- t_patrol_record.record_id: patrol_record.aspx links to its points
);

------------------------------------------------------------------------------------------------
-- SQL Server / Oracle built-ins the pages' SQL calls
------------------------------------------------------------------------------------------------

-- isnull(x, y): y when x is null. anycompatible lets isnull(numeric_col, 0) and
-- isnull(varchar_col, '') resolve; isnull(null, 'x') gives text.
create function isnull(anycompatible, anycompatible) returns anycompatible
  language sql immutable as 'select coalesce($1, $2)';

-- a + b on strings (SQL Server concatenation; null + 'x' is null as there).
-- With both sides unknown literals ('a'+'b') PostgreSQL picks the string candidate.
create function sqlserver_concat(text, text) returns text
  language sql immutable as 'select $1 || $2';
create operator + (leftarg = text, rightarg = text, function = sqlserver_concat);

-- len(s): characters without trailing blanks
create function len(text) returns int
  language sql immutable as 'select length(rtrim($1))';

-- charindex(find, s): 1-based position of find in s, 0 when absent
create function charindex(text, text) returns int
  language sql immutable as 'select case when $1 = '''' then 0 else position($1 in $2) end';

-- scope_identity(): the id the last insert of this connection gave (its sequence's value)
create function scope_identity() returns bigint
  language sql volatile as 'select lastval()';

-- Oracle decode(x, search, result, default)
create function decode(anyelement, anyelement, anycompatible, anycompatible) returns anycompatible
  language sql immutable as 'select case when $1 is not distinct from $2 then $3 else $4 end';

-- Oracle to_date(s, fmt) keeps the time of day ('yyyy-mm-dd hh24:mi:ss'); the built-in drops it.
create function to_date(text, text) returns timestamp
  language sql stable as 'select pg_catalog.to_timestamp($1, $2)::timestamp';

------------------------------------------------------------------------------------------------
-- stored procedures the pages call (the stand-in runs them as select * from name(params))
------------------------------------------------------------------------------------------------

-- aspx/sys/userright.aspx: one user's own right on one menu, kept in t_system_user_right
create function proc_system_user_right_update(user_id text, menu_id text, if_modify int, if_query int)
  returns void language plpgsql as $$
#variable_conflict use_column
begin
  update t_system_user_right
     set if_modify = proc_system_user_right_update.if_modify,
         if_query  = proc_system_user_right_update.if_query
   where per_id = proc_system_user_right_update.user_id
     and menu_id = proc_system_user_right_update.menu_id::int;
  if not found then
    insert into t_system_user_right(per_id, menu_id, if_modify, if_query)
    values (proc_system_user_right_update.user_id, proc_system_user_right_update.menu_id::int,
            proc_system_user_right_update.if_modify, proc_system_user_right_update.if_query);
  end if;
end $$;

-- aspx/tj/holiday_mx.aspx: recounts the used days and times of the year's quotas
-- (t_person_holiday.use_days/use_times) from the approved applications starting in that year;
-- a cancelled application counts its real_days. flag 0: p_perordept is a person id,
-- 1: a department id, 2: everybody.
create function pro_holiday_tj(p_perordept text, syear text, flag int)
  returns void language plpgsql as $$
#variable_conflict use_column
begin
  update t_person_holiday h
     set use_days = coalesce((select sum(case when a.hd_cancel = 1 then coalesce(a.real_days, 0)
                                              else coalesce(a.approve_days, 0) end)
                                from t_holiday_apply a
                               where a.per_id = h.per_id and a.hd_id = h.hd_id and a.approve_state = 3
                                 and to_char(a.s_date, 'yyyy') = h.nian), 0),
         use_times = (select count(*)
                        from t_holiday_apply a
                       where a.per_id = h.per_id and a.hd_id = h.hd_id and a.approve_state = 3
                         and to_char(a.s_date, 'yyyy') = h.nian)
   where h.nian = pro_holiday_tj.syear
     and (pro_holiday_tj.flag = 2
          or (pro_holiday_tj.flag = 0 and h.per_id = pro_holiday_tj.p_perordept)
          or (pro_holiday_tj.flag = 1 and h.per_id in
                (select p.per_id from t_system_person p
                  where p.dept_id::text = pro_holiday_tj.p_perordept)));
end $$;
