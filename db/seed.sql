-- selraria seed: the plainest data the jobs need. Loaded after schema.sql.
-- Users (passwords are stored as typed): admin/admin with every role, norole/norole with none.

set search_path = public, pg_catalog;

-- trial: sn (licence), num and start stay empty until the first login writes them
insert into t_system_info(content, custom, sn, num, start, if_use, email, email_user, email_pwd, email_smtp, email_port)
values ('欢迎使用假期管理系统', '示例单位', '', '', '', '1', 'admin@corp.example', '', '', '127.0.0.1', '25');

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
  (31, 2, '生成年休假', '../aspx/jq/holiday.aspx',           '1'),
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
  (53, 4, '设备导入',   '../aspx/patrol/imp_eq.aspx',        '3'),
  (54, 4, '巡检路线',   '../aspx/patrol/route_list.aspx',    '4'),
  (55, 4, '巡检计划',   '../aspx/patrol/frm_dept_plan.aspx', '5'),
  (56, 4, '班次管理',   '../aspx/patrol/class_grid.aspx',    '6');
alter sequence t_system_menu_id_seq restart with 101;

-- rights: the system role sees and modifies every menu; staff (role 3) applies for leave
insert into t_system_role_right(role_id, menu_id, if_modify, if_query) select 1, id, 1, 1 from t_system_menu;
insert into t_system_role_right(role_id, menu_id, if_modify, if_query) values
  (3, 22, 1, 1), (3, 33, 1, 1);

-- patrol: equipment types (t_eq_type is the 设备类别 rows: 81 above and a child), equipment,
-- route 71's equipment in order, shifts (t_class ids = the 班次 rows), a plan, and today's
-- patrol of route 71 by admin: EQ001 checked twice as planned, EQ002 once (one missed, unusual).
insert into t_system_baseinfo(id, info_type, info_code, info_name, info_desc, sort_id, parent_id) values
  (82, '设备类别', 'sb', '水泵', '', '2', 81);
insert into t_eqbaseinfo(eq_id, eq_name, eq_desc, card_id, card_no, card_state, eq_type) values
  ('EQ001', '1号水泵', '泵房', 'C001', '0001', '正常', 82),
  ('EQ002', '2号风机', '机房', 'C002', '0002', '正常', 81);
insert into t_eqitem(eq_id, item_name, default_value) values ('EQ001', '温度', '正常');
insert into t_route_eq(route_id, eq_id, sort_id) values (71, 'EQ001', 1), (71, 'EQ002', 2);
insert into t_class(id, class_name, on_time, off_time, on_type, off_type) values
  (61, '白班', '08:00', '16:00', 0, 0), (62, '夜班', '16:00', '08:00', 0, 1);
alter sequence t_class_id_seq restart with 101;
insert into t_plan(dept_id, class_id, route_id, times) values (1, 61, 71, 2);
insert into t_patrol_record(record_id, per_id, dept_id, class_id, route_id, patrol_date, times, patrol_num,
                            route_eq_num, route_eq_num_total, class_eq_num_total) values
  (1, 'admin', 1, 61, 71, current_date, 2, 3, 2, 4, 4);
insert into t_patrol_record_mx(record_id, eq_id, patrol_time, is_unusual, memo, pic_name) values
  (1, 'EQ001', current_date + time '08:10', 0, '', ''),
  (1, 'EQ001', current_date + time '12:10', 0, '', ''),
  (1, 'EQ002', current_date + time '08:20', 1, '轴承异响', 'eq002.jpg');
insert into t_patrol_data(per_id, eq_id, class_id, patrol_date, record_id) values ('admin', 'EQ001', 61, current_date, 1);

-- leave: the approval flow's people. Passwords (stored as typed) are all 123456:
--   9001 张员工 (applicant, bz_member, 一班), 9002 李班长 (bz_approve, manages 一班),
--   9003 王部长 (bm_approve, manages 生产部 and 一班), 9004 赵总 (ld_approve, 总部).
-- pagebase.sendinfo_tj mails the next bz/fb/bm/fc approver whose manager_dept_id holds the
-- applicant's department (or whose manager_per_id holds the applicant).
insert into t_system_department(parent_id, dept_name, sort_id) values (1, '生产部', '2');
insert into t_system_department(parent_id, dept_name, sort_id)
  select id, '一班', '1' from t_system_department where dept_name = '生产部';
insert into t_system_person(per_id, per_name, sex, pwd, dept_id, duty, duty_type, tel, work_time, manager_dept_id, manager_per_id)
  select v.per_id, v.per_name, '男', '123456', d.id, v.duty, '', '', '2015-07-01', coalesce(m.ids, ''), ''
    from (values ('9001', '张员工', '一班', '员工', ''), ('9002', '李班长', '一班', '班长', '一班'),
                 ('9003', '王部长', '生产部', '部长', '生产部,一班'), ('9004', '赵总', '总部', '总经理', '总部')) v(per_id, per_name, dept, duty, manages)
    join t_system_department d on d.dept_name = v.dept
    left join lateral (select string_agg(x.id::text, ',' order by x.id) ids from t_system_department x
                        where x.dept_name = any(string_to_array(v.manages, ','))) m on true;
insert into t_system_role_user(role_id, per_id) values (3, '9001'), (5, '9002'), (11, '9003'), (15, '9004');
insert into t_system_role_right(role_id, menu_id, if_modify, if_query)
  select r.id, m.id, 1, 1 from (values (5), (11), (15)) r(id), (values (22), (33)) m(id);
-- 张员工's annual leave for the current year
insert into t_person_holiday(per_id, nian, hd_id, hd_days, hd_times, use_days, use_times, s_date, e_date, memo)
values ('9001', to_char(now(), 'yyyy'), 41, 10, 0, 0, 0,
        date_trunc('year', now())::timestamp, date_trunc('year', now())::timestamp + interval '1 year' - interval '1 second', '');
