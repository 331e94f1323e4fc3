-- The archive database (bom6_archive) as Bom6Archive reads it: the agents' instances, their
-- monitor settings, the values the monitors collected and the inventory of each machine.

CREATE TABLE dbo.t_instance_setup (
    [instance_setup_id]         [int]               NOT NULL PRIMARY KEY,
    [product_code]              [int]               NOT NULL,
    [instance_type]             [nvarchar] (64)     NOT NULL,
    [instance_name]             [nvarchar] (256)    NOT NULL,
    [machine_name]              [nvarchar] (256)    NOT NULL,
    [machine_unique_name]       [nvarchar] (256)    NOT NULL,
    [machine_alias]             [nvarchar] (256)    NOT NULL
);

CREATE TABLE dbo.t_watch_setup (
    [watch_setup_id]            [int]               NOT NULL PRIMARY KEY,
    [instance_setup_id]         [int]               NOT NULL,
    [group_name]                [nvarchar] (256)    NOT NULL,
    [monitor_name]              [nvarchar] (256)    NOT NULL,
    [monitor_type]              [nvarchar] (64)     NOT NULL,
    [object_name]               [nvarchar] (max)    NOT NULL,
    [watch_option]              [nvarchar] (max)    NOT NULL,
    [value_name]                [nvarchar] (max)    NOT NULL,
    [watch_scale]               [nvarchar] (64)     NOT NULL,
    [watch_symbol]              [nvarchar] (64)     NOT NULL
);

CREATE TABLE dbo.t_watch_data (
    [instance_setup_id]         [int]               NOT NULL,
    [watch_setup_id]            [int]               NOT NULL,
    [monitor_time]              [datetime]          NOT NULL,
    [monitor_value]             [nvarchar] (max)    NOT NULL
);

CREATE TABLE dbo.t_sysinfo (
    [instance_setup_id]         [int]               NOT NULL,
    [archive_time]              [datetime]          NOT NULL,
    [sysinfo_id]                [int]               NOT NULL,
    [set_num]                   [int]               NOT NULL,
    [name_space]                [nvarchar] (64)     NULL,
    [class_name]                [nvarchar] (64)     NULL,
    [property_name]             [nvarchar] (64)     NULL,
    [info_value]                [nvarchar] (max)    NULL
);
