-- The report database (bom_report): the base objects that Bom6Report reads and writes but never
-- creates. Run once on an empty database.

CREATE TABLE dbo.t_environmental (
    [environment_item]          [nvarchar] (64)     NOT NULL PRIMARY KEY,
    [environment_value]         [nvarchar] (max)    NULL
);

CREATE TABLE dbo.t_instance (
    [instance_setup_id]         [int]               NOT NULL,
    [product_code]              [nvarchar] (16)     NOT NULL,
    [instance_type]             [nvarchar] (64)     NOT NULL,
    [machine_unique_name]       [nvarchar] (256)    NOT NULL,
    [instance_name]             [nvarchar] (256)    NOT NULL,
    [history_id_begin]          [int]               NOT NULL,
    [history_id_end]            [int]               NOT NULL,
    [machine_name]              [nvarchar] (256)    NOT NULL,
    [machine_alias]             [nvarchar] (256)    NOT NULL
);

CREATE TABLE dbo.t_summary_report_data (
    [history_id]                [int]               NOT NULL,
    [instance_setup_id]         [int]               NOT NULL,
    [watch_setup_id]            [int]               NOT NULL,
    [table_name]                [nvarchar] (128)    NOT NULL,
    [maximum_value]             [money]             NULL,
    [maximum_date]              [datetime]          NULL,
    [minimum_value]             [money]             NULL,
    [minimum_date]              [datetime]          NULL,
    [average_value]             [money]             NULL,
    [count_value]               [money]             NULL,
    [sum_value]                 [money]             NULL,
    [incremental_base]          [money]             NULL,
    [incremental_max]           [money]             NULL,
    [incremental_total]         [money]             NULL,
    [compensation_time]         [datetime]          NULL,
    [additional_information]    [nvarchar] (max)    NULL,
    [data_type]                 [nvarchar] (64)     NULL
);
GO

-- One row for a VM property name such as 'network.vnic.0.spec.ip.ipAddress' under a prefix
-- such as 'network.vnic': the prefix, the part after it ('0') and the rest ('spec.ip.ipAddress').
-- A name outside the prefix gives no row.
CREATE FUNCTION dbo.fnParseVMProperty(@str nvarchar(max), @separator nvarchar(8), @prefix nvarchar(max), @n int)
RETURNS @result TABLE (keyStr nvarchar(max), infoIndex nvarchar(max), infoType nvarchar(max))
AS
BEGIN
    INSERT INTO @result
    SELECT @prefix,
           LEFT(rest, CHARINDEX(@separator, rest + @separator) - 1),
           SUBSTRING(rest, CHARINDEX(@separator, rest + @separator) + 1, LEN(rest))
      FROM (SELECT SUBSTRING(@str, LEN(@prefix) + LEN(@separator) + 1, LEN(@str)) AS rest) AS r
     WHERE LEFT(@str, LEN(@prefix) + LEN(@separator)) = @prefix + @separator;
    RETURN;
END
GO

-- The key="value" pairs of a WMI object path such as
-- 'Win32_Account.Domain="DOM",Name="user"' for the class 'Win32_Account'.
CREATE FUNCTION dbo.fnParseWmiKeyValue(@str nvarchar(max), @className nvarchar(max))
RETURNS @result TABLE (keyStr nvarchar(max), valueStr nvarchar(max))
AS
BEGIN
    INSERT INTO @result
    SELECT LEFT(value, CHARINDEX('=', value) - 1),
           REPLACE(SUBSTRING(value, CHARINDEX('=', value) + 1, LEN(value)), '"', '')
      FROM STRING_SPLIT(SUBSTRING(@str, LEN(@className) + 2, LEN(@str)), ',')
     WHERE LEFT(@str, LEN(@className) + 1) = @className + '.' AND CHARINDEX('=', value) > 0;
    RETURN;
END
GO
