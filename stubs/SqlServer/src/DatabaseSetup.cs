// Stand-in for SQL Server (served here by PostgreSQL through Npgsql): what a database needs before
// it behaves as SQL Server where the code relies on it. Run once per database and process on the
// first open: the dbo schema, case-insensitive text (citext), rowversion (a domain filled by a
// trigger from one sequence per database, big-endian so byte order is numeric order), max/min over
// rowversion, int -> bit assignment, and = between text and int as SQL Server's implicit conversion.
using System.Collections.Concurrent;
using Npgsql;

namespace SqlServerStandIn
{
    internal static class DatabaseSetup
    {
        const string Marker = "SqlServerStandIn 3";
        static readonly ConcurrentDictionary<string, bool> Done = new ConcurrentDictionary<string, bool>();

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
