-- Part of the SQL Server stand-in: what each PostgreSQL database gets so that the project's
-- T-SQL runs there: the dbo schema, the catalogue views and functions it asks for, and the
-- conversions SQL Server makes by itself. {owner} is the role that owns the project's objects.
CREATE SCHEMA IF NOT EXISTS dbo AUTHORIZATION {owner};
CREATE SCHEMA IF NOT EXISTS standin AUTHORIZATION {owner};
CREATE SCHEMA IF NOT EXISTS sys AUTHORIZATION {owner};

-- Object names as they were written: PostgreSQL folds them to lower case.
CREATE TABLE IF NOT EXISTS standin.objects (lower_name text PRIMARY KEY, name text NOT NULL);
ALTER TABLE standin.objects OWNER TO {owner};

CREATE OR REPLACE VIEW standin.sysobjects AS
SELECT c.oid::bigint AS id,
       coalesce(o.name, c.relname::text) AS name,
       CASE c.relkind WHEN 'v' THEN 'V' ELSE 'U' END AS xtype
  FROM pg_class c
  JOIN pg_namespace n ON n.oid = c.relnamespace
  LEFT JOIN standin.objects o ON o.lower_name = c.relname::text
 WHERE n.nspname = 'dbo' AND c.relkind IN ('r', 'v');

CREATE OR REPLACE FUNCTION standin.object_id(text) RETURNS bigint
    AS $$ SELECT to_regclass(lower($1))::oid::bigint $$ LANGUAGE sql STABLE;

CREATE OR REPLACE VIEW sys.database_files AS
SELECT 2 AS file_id, 1 AS type, current_database() || '_log' AS name,
       '/var/lib/postgresql/' || current_database() || '_log.ldf' AS physical_name;

CREATE OR REPLACE FUNCTION standin.len(text) RETURNS int
    AS $$ SELECT length(rtrim($1)) $$ LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION standin.charindex(text, text) RETURNS int
    AS $$ SELECT strpos($2, $1) $$ LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION standin.isnull(anyelement, anyelement) RETURNS anyelement
    AS $$ SELECT coalesce($1, $2) $$ LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION standin.getdate() RETURNS timestamp
    AS $$ SELECT localtimestamp(3) $$ LANGUAGE sql STABLE;

-- + joins strings, and strings convert to numbers and dates by themselves, as in SQL Server.
DO $$
BEGIN
    CREATE OPERATOR standin.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
EXCEPTION WHEN duplicate_function THEN NULL;
END $$;
DO $$
DECLARE s text; t text;
BEGIN
    FOREACH s IN ARRAY ARRAY['text', 'character varying'] LOOP
        FOREACH t IN ARRAY ARRAY['integer', 'bigint', 'numeric', 'double precision', 'timestamp', 'money'] LOOP
            BEGIN
                EXECUTE format('CREATE CAST (%s AS %s) WITH INOUT AS %s', s, t, CASE WHEN t IN ('integer', 'timestamp') THEN 'IMPLICIT' ELSE 'ASSIGNMENT' END);
            EXCEPTION WHEN duplicate_object THEN NULL;
            END;
        END LOOP;
    END LOOP;
END $$;

CREATE OR REPLACE FUNCTION standin.string_split(text, text) RETURNS TABLE (value text)
    AS $$ SELECT string_to_table($1, $2) $$ LANGUAGE sql IMMUTABLE;

GRANT USAGE ON SCHEMA standin, sys, dbo TO PUBLIC;
GRANT SELECT ON ALL TABLES IN SCHEMA standin, sys TO PUBLIC;
