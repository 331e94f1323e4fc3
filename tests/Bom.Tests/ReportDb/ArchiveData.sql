-- Test data for the archive database (006's Sql/ArchiveSchema.sql): two Windows instances, each
-- with a perf counter, a ping and an event log monitor valued every hour of January 2026, and
-- an inventory taken on 5 January.
INSERT INTO dbo.t_instance_setup (instance_setup_id, product_code, instance_type, instance_name, machine_name, machine_unique_name, machine_alias)
VALUES (1, 20100, 'Windows', 'agent-1', 'HOST1', 'host1.example.local', 'host one'),
       (2, 20100, 'Windows', 'agent-2', 'HOST2', 'host2.example.local', 'host two');

INSERT INTO dbo.t_watch_setup (watch_setup_id, instance_setup_id, group_name, monitor_name, monitor_type, object_name, watch_option, value_name, watch_scale, watch_symbol)
VALUES (11, 1, 'Default', 'CPU', 'Perf', '\Processor(_Total)\% Processor Time', '', '', '%', ''),
       (12, 1, 'Default', 'Gateway', 'Ping', 'gateway', '', 'ResponseTime', 'ms', ''),
       (13, 1, 'Default', 'System log', 'EventlogSystem', 'System', '', 'Error', '', ''),
       (21, 2, 'Default', 'CPU', 'Perf', '\Processor(_Total)\% Processor Time', '', '', '%', ''),
       (22, 2, 'Default', 'Gateway', 'Ping', 'gateway', '', 'ResponseTime', 'ms', ''),
       (23, 2, 'Default', 'System log', 'EventlogSystem', 'System', '', 'Error', '', '');

INSERT INTO dbo.t_watch_data (instance_setup_id, watch_setup_id, monitor_time, monitor_value)
SELECT w.instance_setup_id, w.watch_setup_id,
       CAST('2026-01-' + RIGHT('0' + CAST(d.n AS nvarchar(2)), 2) + ' ' + RIGHT('0' + CAST(h.n AS nvarchar(2)), 2) + ':00:00' AS datetime),
       CAST((d.n * 24 + h.n + w.watch_setup_id) % 100 AS nvarchar(16))
  FROM dbo.t_watch_setup w
 CROSS JOIN (VALUES (1), (2), (3), (4), (5), (6), (7), (8), (9), (10), (11), (12), (13), (14), (15), (16),
                    (17), (18), (19), (20), (21), (22), (23), (24), (25), (26), (27), (28), (29), (30), (31)) AS d(n)
 CROSS JOIN (VALUES (0), (1), (2), (3), (4), (5), (6), (7), (8), (9), (10), (11),
                    (12), (13), (14), (15), (16), (17), (18), (19), (20), (21), (22), (23)) AS h(n);

INSERT INTO dbo.t_sysinfo (instance_setup_id, archive_time, sysinfo_id, set_num, name_space, class_name, property_name, info_value)
VALUES (1, '2026-01-05 00:00:00', 1, 1, 'root\cimv2', 'Win32_OperatingSystem', 'CSName', 'HOST1'),
       (1, '2026-01-05 00:00:00', 2, 1, 'root\cimv2', 'Win32_OperatingSystem', 'Caption', 'Windows Server'),
       (2, '2026-01-05 00:00:00', 1, 1, 'root\cimv2', 'Win32_OperatingSystem', 'CSName', 'HOST2'),
       (2, '2026-01-05 00:00:00', 2, 1, 'root\cimv2', 'Win32_OperatingSystem', 'Caption', 'Windows Server');
