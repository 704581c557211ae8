-- Objects that SQL written by hand in the application reads and that no entity class declares.
-- Applied at the first connection of every run: each statement must be idempotent.
-- Identifiers are unquoted (folded to lower case), as the entity tables are.

CREATE SCHEMA IF NOT EXISTS dbo;

CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp
    LANGUAGE sql STABLE
    AS $$ SELECT now()::timestamp $$;
