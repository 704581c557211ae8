-- Objects that SQL written by hand in the application reads and that no entity class declares.
-- Applied at the first connection of every run: each statement must be idempotent.
-- Identifiers are unquoted (folded to lower case), as the entity tables are.

CREATE SCHEMA IF NOT EXISTS dbo;

-- crypt()/gen_salt() of the stored user passwords (bcrypt).
CREATE EXTENSION IF NOT EXISTS pgcrypto;

CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp
    LANGUAGE sql STABLE
    AS $$ SELECT now()::timestamp $$;

-- DocumentDB.Load: the task a document is attached to.
CREATE TABLE IF NOT EXISTS task (id uuid PRIMARY KEY);
ALTER TABLE task ADD COLUMN IF NOT EXISTS documentid uuid;
