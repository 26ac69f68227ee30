// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): what a database needs before
// it behaves as SQL Server where the code relies on it. Run once per database and process on the
// first open: the dbo schema, case-insensitive text (citext), rowversion (a domain filled by a
// trigger from one sequence per database, big-endian so byte order is numeric order), max/min over
// rowversion, int -> bit assignment, = between text and int and = / <> between bit and int as SQL
// Server's implicit conversion, and SQL Server's DATEADD, DATEDIFF and DATENAME (an int as a date is
// that many days after 1900-01-01).
using System.Collections.Concurrent;
using Npgsql;

namespace SqlServerStandIn
{
    internal static class DatabaseSetup
    {
        const string Marker = "SqlServerStandIn 4";
        static readonly ConcurrentDictionary<string, bool> Done = new ConcurrentDictionary<string, bool>();

        /// <summary>
        /// Text compared with an int gives NULL when the text is not a plain integer, where SQL
        /// Server raises a conversion error. Dateparts match only the lower-case names and
        /// abbreviations listed in __datepart, and any other gives NULL from dateadd, datediff and
        /// datename, where SQL Server rejects an unknown datepart. Without the rights to update
        /// pg_cast, the int-to-boolean cast stays explicit, so assigning an int to a bit column
        /// fails where SQL Server converts it.
        /// </summary>
        const string Script = @"
SELECT pg_advisory_xact_lock(8213650);
CREATE SCHEMA IF NOT EXISTS dbo;
CREATE EXTENSION IF NOT EXISTS citext SCHEMA public;
CREATE SEQUENCE IF NOT EXISTS dbo.__rowversion START 2001;
DO $$ BEGIN
  IF to_regtype('dbo.rowversion') IS NULL THEN CREATE DOMAIN dbo.rowversion AS bytea; END IF;
END $$;
CREATE OR REPLACE FUNCTION dbo.__next_rowversion() RETURNS bytea LANGUAGE sql VOLATILE
  AS $$ SELECT int8send(nextval('dbo.__rowversion')) $$;
CREATE OR REPLACE FUNCTION dbo.__rowversion_trigger() RETURNS trigger LANGUAGE plpgsql AS $$
DECLARE c name;
BEGIN
  FOR c IN SELECT a.attname FROM pg_attribute a
           WHERE a.attrelid = TG_RELID AND a.attnum > 0 AND NOT a.attisdropped AND a.atttypid = 'dbo.rowversion'::regtype
  LOOP
    NEW := jsonb_populate_record(NEW, jsonb_build_object(c, dbo.__next_rowversion()));
  END LOOP;
  RETURN NEW;
END $$;
CREATE OR REPLACE FUNCTION dbo.__bytea_larger(bytea, bytea) RETURNS bytea LANGUAGE sql IMMUTABLE
  AS $$ SELECT CASE WHEN $1 IS NULL OR $2 > $1 THEN $2 ELSE $1 END $$;
CREATE OR REPLACE FUNCTION dbo.__bytea_smaller(bytea, bytea) RETURNS bytea LANGUAGE sql IMMUTABLE
  AS $$ SELECT CASE WHEN $1 IS NULL OR $2 < $1 THEN $2 ELSE $1 END $$;
CREATE OR REPLACE FUNCTION dbo.__text_eq_int(text, integer) RETURNS boolean LANGUAGE sql IMMUTABLE
  AS $$ SELECT CASE WHEN $1 ~ '^\s*[-+]?[0-9]+\s*$' THEN $1::numeric = $2 END $$;
CREATE OR REPLACE FUNCTION dbo.__int_eq_text(integer, text) RETURNS boolean LANGUAGE sql IMMUTABLE
  AS $$ SELECT dbo.__text_eq_int($2, $1) $$;
CREATE OR REPLACE FUNCTION dbo.__citext_eq_int(citext, integer) RETURNS boolean LANGUAGE sql IMMUTABLE
  AS $$ SELECT dbo.__text_eq_int($1::text, $2) $$;
CREATE OR REPLACE FUNCTION dbo.__int_eq_citext(integer, citext) RETURNS boolean LANGUAGE sql IMMUTABLE
  AS $$ SELECT dbo.__text_eq_int($2::text, $1) $$;
CREATE OR REPLACE FUNCTION dbo.__bool_eq_int(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE
  AS $$ SELECT $1::integer = $2 $$;
CREATE OR REPLACE FUNCTION dbo.__int_eq_bool(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE
  AS $$ SELECT $1 = $2::integer $$;
CREATE OR REPLACE FUNCTION dbo.__bool_ne_int(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE
  AS $$ SELECT $1::integer <> $2 $$;
CREATE OR REPLACE FUNCTION dbo.__int_ne_bool(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE
  AS $$ SELECT $1 <> $2::integer $$;
CREATE OR REPLACE FUNCTION dbo.__datepart(text) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT CASE
  WHEN $1 IN ('year', 'yy', 'yyyy') THEN 'year' WHEN $1 IN ('quarter', 'qq', 'q') THEN 'quarter'
  WHEN $1 IN ('month', 'mm', 'm') THEN 'month' WHEN $1 IN ('dayofyear', 'dy', 'y') THEN 'doy'
  WHEN $1 IN ('day', 'dd', 'd') THEN 'day' WHEN $1 IN ('week', 'wk', 'ww') THEN 'week'
  WHEN $1 IN ('weekday', 'dw', 'w') THEN 'dow' WHEN $1 IN ('hour', 'hh') THEN 'hour'
  WHEN $1 IN ('minute', 'mi', 'n') THEN 'minute' WHEN $1 IN ('second', 'ss', 's') THEN 'second'
  WHEN $1 IN ('millisecond', 'ms') THEN 'millisecond' END $$;
CREATE OR REPLACE FUNCTION dbo.__datetime(integer) RETURNS timestamp LANGUAGE sql IMMUTABLE
  AS $$ SELECT timestamp '1900-01-01' + $1 * interval '1 day' $$;
CREATE OR REPLACE FUNCTION dbo.dateadd(text, integer, timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE
  AS $$ SELECT $3 + $2 * CASE dbo.__datepart($1) WHEN 'year' THEN interval '1 year' WHEN 'quarter' THEN interval '3 months'
    WHEN 'month' THEN interval '1 month' WHEN 'week' THEN interval '7 days' WHEN 'hour' THEN interval '1 hour'
    WHEN 'minute' THEN interval '1 minute' WHEN 'second' THEN interval '1 second' WHEN 'millisecond' THEN interval '1 millisecond'
    WHEN 'day' THEN interval '1 day' WHEN 'doy' THEN interval '1 day' WHEN 'dow' THEN interval '1 day' END $$;
CREATE OR REPLACE FUNCTION dbo.dateadd(text, integer, integer) RETURNS timestamp LANGUAGE sql IMMUTABLE
  AS $$ SELECT dbo.dateadd($1, $2, dbo.__datetime($3)) $$;
CREATE OR REPLACE FUNCTION dbo.datediff(text, timestamp, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE
  AS $$ SELECT (CASE dbo.__datepart($1)
    WHEN 'year' THEN date_part('year', $3) - date_part('year', $2)
    WHEN 'quarter' THEN (date_part('year', $3) - date_part('year', $2)) * 4 + date_part('quarter', $3) - date_part('quarter', $2)
    WHEN 'month' THEN (date_part('year', $3) - date_part('year', $2)) * 12 + date_part('month', $3) - date_part('month', $2)
    WHEN 'week' THEN (($3::date - date_part('dow', $3)::integer) - ($2::date - date_part('dow', $2)::integer)) / 7
    WHEN 'hour' THEN date_part('epoch', date_trunc('hour', $3) - date_trunc('hour', $2)) / 3600
    WHEN 'minute' THEN date_part('epoch', date_trunc('minute', $3) - date_trunc('minute', $2)) / 60
    WHEN 'second' THEN date_part('epoch', date_trunc('second', $3) - date_trunc('second', $2))
    WHEN 'millisecond' THEN date_part('epoch', date_trunc('milliseconds', $3) - date_trunc('milliseconds', $2)) * 1000
    WHEN 'day' THEN $3::date - $2::date WHEN 'doy' THEN $3::date - $2::date WHEN 'dow' THEN $3::date - $2::date END)::integer $$;
CREATE OR REPLACE FUNCTION dbo.datediff(text, integer, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE
  AS $$ SELECT dbo.datediff($1, dbo.__datetime($2), $3) $$;
CREATE OR REPLACE FUNCTION dbo.datediff(text, timestamp, integer) RETURNS integer LANGUAGE sql IMMUTABLE
  AS $$ SELECT dbo.datediff($1, $2, dbo.__datetime($3)) $$;
CREATE OR REPLACE FUNCTION dbo.datename(text, timestamp) RETURNS text LANGUAGE sql IMMUTABLE AS $$ SELECT CASE dbo.__datepart($1)
  WHEN 'month' THEN to_char($2, 'FMMonth') WHEN 'dow' THEN to_char($2, 'FMDay')
  WHEN 'week' THEN ((date_part('doy', $2)::integer + date_part('dow', date_trunc('year', $2))::integer - 1) / 7 + 1)::text
  WHEN 'millisecond' THEN (floor(date_part('milliseconds', $2))::integer % 1000)::text
  ELSE floor(date_part(dbo.__datepart($1), $2))::integer::text END $$;
DO $$ BEGIN
  IF to_regoperator('dbo.=(boolean,integer)') IS NULL THEN
    CREATE OPERATOR dbo.= (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = dbo.__bool_eq_int);
    CREATE OPERATOR dbo.= (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = dbo.__int_eq_bool);
    CREATE OPERATOR dbo.<> (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = dbo.__bool_ne_int);
    CREATE OPERATOR dbo.<> (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = dbo.__int_ne_bool);
  END IF;
END $$;
DO $$ BEGIN
  IF to_regprocedure('dbo.max(bytea)') IS NULL THEN
    CREATE AGGREGATE dbo.max(bytea) (SFUNC = dbo.__bytea_larger, STYPE = bytea);
    CREATE AGGREGATE dbo.min(bytea) (SFUNC = dbo.__bytea_smaller, STYPE = bytea);
  END IF;
  IF to_regoperator('dbo.=(text,integer)') IS NULL THEN
    CREATE OPERATOR dbo.= (LEFTARG = text, RIGHTARG = integer, FUNCTION = dbo.__text_eq_int);
    CREATE OPERATOR dbo.= (LEFTARG = integer, RIGHTARG = text, FUNCTION = dbo.__int_eq_text);
    CREATE OPERATOR dbo.= (LEFTARG = citext, RIGHTARG = integer, FUNCTION = dbo.__citext_eq_int);
    CREATE OPERATOR dbo.= (LEFTARG = integer, RIGHTARG = citext, FUNCTION = dbo.__int_eq_citext);
  END IF;
  BEGIN
    UPDATE pg_cast SET castcontext = 'a'
     WHERE castsource = 'integer'::regtype AND casttarget = 'boolean'::regtype AND castcontext = 'e';
  EXCEPTION WHEN insufficient_privilege THEN NULL;
  END;
END $$;
COMMENT ON SCHEMA dbo IS '" + Marker + @"';
";

        // After a database is created or dropped, every database is checked again.
        public static void Forget() => Done.Clear();

        public static void Ensure(NpgsqlConnection connection)
        {
            var key = connection.ConnectionString;
            if (Done.ContainsKey(key)) return;
            using (var check = new NpgsqlCommand(
                "SELECT obj_description(oid, 'pg_namespace') FROM pg_namespace WHERE nspname = 'dbo'", connection))
            {
                if (check.ExecuteScalar() as string == Marker) { Done[key] = true; return; }
            }
            using (var tx = connection.BeginTransaction())
            using (var cmd = new NpgsqlCommand(Script, connection, tx))
            {
                cmd.ExecuteNonQuery();
                tx.Commit();
            }
            connection.ReloadTypes();
            Done[key] = true;
        }
    }
}
