-- selraria seed: the plainest data the jobs need. Loaded after schema.sql.
-- Users (passwords are stored as typed): admin/admin with every role, norole/norole with none.

set search_path = public, pg_catalog;

-- trial: sn (licence), num and start stay empty until the first login writes them
insert into t_system_info(content, custom, sn, num, start, if_use, email, email_user, email_pwd, email_smtp, email_port)
values ('欢迎使用假期管理系统', '示例单位', '', '', '', '1', 'admin@corp.example', '', '', 'localhost', '25');

insert into t_system_department(id, parent_id, dept_name, sort_id) values (1, 0, '总部', '1');
alter sequence t_system_department_id_seq restart with 2;

insert into t_system_person(id, per_id, per_name, sex, pwd, dept_id, duty, duty_type, tel, work_time, manager_dept_id, manager_per_id) values
  (1, 'admin',  '管理员',   '男', 'admin',  1, '管理员', '', '', '2000-01-01', '', ''),
  (2, 'norole', '无角色用户', '女', 'norole', 1, '职员',   '', '', '2020-01-01', '', '');
alter sequence t_system_person_id_seq restart with 3;

-- base data. Role 3 is the plain staff role (imp_person_grid gives imported people role_id 3).
insert into t_system_baseinfo(id, info_type, info_code, info_name, info_desc, sort_id) values
  ( 1, '角色类型', 'system',            '系统管理员',   '全部功能',             '01'),
  ( 2, '角色类型', 'manager',           '审批人',       '可审批请假单',         '02'),
  ( 3, '角色类型', 'bz_member',         '员工',         '班组成员',             '03'),
  ( 4, '角色类型', 'bz_kq',             '班组考勤员',   '班组考勤',             '04'),
  ( 5, '角色类型', 'bz_approve',        '班组长',       '班组审批',             '05'),
  ( 6, '角色类型', 'fb_member',         '分部成员',     '分部成员',             '06'),
  ( 7, '角色类型', 'fb_kq',             '分部考勤员',   '分部考勤',             '07'),
  ( 8, '角色类型', 'fb_approve',        '分部负责人',   '分部审批',             '08'),
  ( 9, '角色类型', 'bm_member',         '部门成员',     '部门成员',             '09'),
  (10, '角色类型', 'bm_kq',             '部门考勤员',   '部门考勤',             '10'),
  (11, '角色类型', 'bm_approve',        '部门负责人',   '部门审批',             '11'),
  (12, '角色类型', 'bm_master_approve', '部门正职',     '部门正职审批',         '12'),
  (13, '角色类型', 'bm_slave_approve',  '部门副职',     '部门副职审批',         '13'),
  (14, '角色类型', 'fc_approve',        '分厂领导',     '分厂审批',             '14'),
  (15, '角色类型', 'ld_approve',        '公司领导',     '领导审批',             '15'),
  (16, '角色类型', 'gh_approve',        '工会',         '工会审批',             '16'),
  (17, '角色类型', 'rs_approve',        '人事',         '人事审批',             '17'),
  (18, '角色类型', 'yw_approve',        '业务',         '业务审批',             '18'),
  (19, '角色类型', 'wy_approve',        '物业',         '物业审批',             '19'),
  (20, '角色类型', 'px_approve',        '培训',         '培训审批',             '20'),
  (21, '角色类型', 'rl_approve',        '人力资源',     '人力资源审批',         '21'),
  (31, '审批状态', '1', '未提交',   '保存未提交', '1'),
  (32, '审批状态', '2', '审批中',   '待审批',     '2'),
  (33, '审批状态', '3', '审批完毕', '审批通过',   '3'),
  (34, '审批状态', '4', '驳回',     '已驳回',     '4'),
  (41, '假期类型', 'nxj', '年休假', '按工龄计算', '1'),
  (42, '假期类型', 'sj',  '事假',   '',           '2'),
  (43, '假期类型', 'bj',  '病假',   '',           '3'),
  (51, '审批流程', 'qj_flow', '请假流程', '班组长-部门负责人-公司领导', '1'),
  (61, '班次',     'bb', '白班',     '', '1'),
  (62, '班次',     'yb', '夜班',     '', '2'),
  (71, '巡检路线', 'lx1', '一号路线', '', '1'),
  (81, '设备类别', 'ty',  '通用设备', '', '1');
alter sequence t_system_baseinfo_id_seq restart with 101;

insert into t_system_role_user(role_id, per_id) select id, 'admin' from t_system_baseinfo where info_type = '角色类型';

-- leave types (ids = the 假期类型 rows) and their flow
insert into t_kq_holiday_set(id, hd_name, flow_id) values (41, '年休假', 51), (42, '事假', 51), (43, '病假', 51);
alter sequence t_kq_holiday_set_id_seq restart with 101;

-- flow 51: from the applicant's role and state to the next; condition 'expr;state;role' on the days
insert into t_kq_flow_define(flow_id, cur_role, cur_approve_state, next_role, next_approve_state, condition) values
  (51, 'bz_member',  '1', 'bz_approve', '2', ''),
  (51, 'bz_approve', '1', 'bm_approve', '2', ''),
  (51, 'bz_approve', '2', 'bm_approve', '2', '<=3;3;'),
  (51, 'bm_member',  '1', 'bm_approve', '2', ''),
  (51, 'bm_approve', '1', 'ld_approve', '2', ''),
  (51, 'bm_approve', '2', 'ld_approve', '2', '<=5;3;'),
  (51, 'ld_approve', '1', '',           '3', ''),
  (51, 'ld_approve', '2', '',           '3', '');

-- annual leave by years of service
insert into t_nxj(min1, max1, jq_days, memo) values
  (0, 1, 0, '不满1年'), (1, 10, 5, '满1年不满10年'), (10, 20, 10, '满10年不满20年'), (20, 100, 15, '满20年');

-- admin's annual leave for the current year
insert into t_person_holiday(per_id, nian, hd_id, hd_days, hd_times, use_days, use_times, s_date, e_date, memo)
values ('admin', to_char(now(), 'yyyy'), 41, 5, 0, 0, 0,
        date_trunc('year', now())::timestamp, date_trunc('year', now())::timestamp + interval '1 year' - interval '1 second', '');

-- menu: top level items (parent 0) are groups; urls are relative to /frame/ and /html/
insert into t_system_menu(id, parent_id, menu_name, url, sort_id) values
  ( 1, 0, '系统管理', '', '1'),
  ( 2, 0, '假期管理', '', '2'),
  ( 3, 0, '统计报表', '', '3'),
  ( 4, 0, '巡检管理', '', '4'),
  (11, 1, '部门人员',   '../aspx/sys/frm_dept_per.aspx',     '01'),
  (12, 1, '人员导入',   '../aspx/sys/imp_person_grid.aspx',  '02'),
  (13, 1, '角色成员',   '../aspx/sys/frm_role_user.aspx',    '03'),
  (14, 1, '菜单管理',   '../aspx/sys/frm_system_menu.aspx',  '04'),
  (15, 1, '菜单维护',   '../aspx/sbtzgl/menu_edit.aspx',     '05'),
  (16, 1, '角色权限',   '../aspx/sys/frm_role_menu.aspx',    '06'),
  (17, 1, '用户权限',   '../aspx/sys/frm_user_right.aspx',   '07'),
  (18, 1, '权限查询',   '../aspx/sys/PowrQuery.aspx',        '08'),
  (19, 1, '基础数据',   '../aspx/sys/frm_base_field.aspx',   '09'),
  (20, 1, '系统设置',   '../aspx/sys/system_set.aspx',       '10'),
  (21, 1, '授权代理',   '../aspx/sys/Authorize_agent.aspx',  '11'),
  (22, 1, '修改密码',   '../aspx/sys/frm_SetPwd.aspx',       '12'),
  (31, 2, '我的假期',   '../aspx/jq/holiday.aspx',           '1'),
  (32, 2, '员工假期',   '../aspx/jq/person_holiday.aspx',    '2'),
  (33, 2, '请假申请',   '../aspx/jq/holiday_apply.aspx',     '3'),
  (34, 2, '销假',       '../aspx/jq/cancel_holiday.aspx',    '4'),
  (35, 2, '年休假设置', '../aspx/sys/nxj.aspx',              '5'),
  (41, 3, '假期明细',   '../aspx/tj/holiday_mx.aspx',        '1'),
  (42, 3, '班次统计',   '../aspx/tj/class_dw.aspx',          '2'),
  (43, 3, '巡检到位率', '../aspx/tj/patrol_dw.aspx',         '3'),
  (44, 3, '漏检统计',   '../aspx/tj/lose_tj.aspx',           '4'),
  (45, 3, '设备巡检',   '../aspx/tj/patrol_eq.aspx',         '5'),
  (46, 3, '巡检数据',   '../aspx/frm_patrol_data.aspx',      '6'),
  (51, 4, '设备类别',   '../aspx/patrol/eq_type_list.aspx',  '1'),
  (52, 4, '设备信息',   '../aspx/patrol/eq_grid.aspx',       '2'),
  (53, 4, '设备导入',   '../aspx/patrol/imp_eq.aspx',        '3'),
  (54, 4, '巡检路线',   '../aspx/patrol/route_list.aspx',    '4'),
  (55, 4, '巡检计划',   '../aspx/patrol/frm_dept_plan.aspx', '5'),
  (56, 4, '班次管理',   '../aspx/patrol/class_grid.aspx',    '6');
alter sequence t_system_menu_id_seq restart with 101;

-- rights: the system role sees and modifies every menu; staff (role 3) applies for leave
insert into t_system_role_right(role_id, menu_id, if_modify, if_query) select 1, id, 1, 1 from t_system_menu;
insert into t_system_role_right(role_id, menu_id, if_modify, if_query) values
  (3, 22, 1, 1), (3, 31, 1, 1), (3, 33, 1, 1);
