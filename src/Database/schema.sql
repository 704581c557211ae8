-- Objects that SQL written by hand in the application reads and that no entity class declares.
-- Applied at the first connection of every run: each statement must be idempotent.
-- Identifiers are unquoted (folded to lower case), as the entity tables are.

CREATE SCHEMA IF NOT EXISTS dbo;

-- crypt()/gen_salt() of the stored user passwords (bcrypt).
CREATE EXTENSION IF NOT EXISTS pgcrypto;
-- UserOps: the salted (bcrypt) password hash, which the User entity does not carry.
CREATE TABLE IF NOT EXISTS "user" (id uuid PRIMARY KEY);
ALTER TABLE "user" ADD COLUMN IF NOT EXISTS passwordhash text;

CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp
    LANGUAGE sql STABLE
    AS $$ SELECT now()::timestamp $$;

-- DocumentDB.Load: the task a document is attached to.
CREATE TABLE IF NOT EXISTS task (id uuid PRIMARY KEY);
ALTER TABLE task ADD COLUMN IF NOT EXISTS documentid uuid;

-- CustomReportDB (task with latest activities): the legacy firm, activity and phone call tables and the
-- legacy columns of the contact, task and note tables.
CREATE TABLE IF NOT EXISTS firm (id uuid PRIMARY KEY, name text, categoryid uuid, scheduleid uuid);
CREATE TABLE IF NOT EXISTS activity (id uuid PRIMARY KEY, parentrelationid uuid);
CREATE TABLE IF NOT EXISTS phonecall (id uuid PRIMARY KEY, firmid uuid, contactid uuid, date timestamp, ownerid uuid);
CREATE TABLE IF NOT EXISTS contact (id uuid PRIMARY KEY);
ALTER TABLE contact ADD COLUMN IF NOT EXISTS firmid uuid,
    ADD COLUMN IF NOT EXISTS coreobjecttypeid integer,
    ADD COLUMN IF NOT EXISTS createadminuserid uuid;
ALTER TABLE task ADD COLUMN IF NOT EXISTS firmid uuid,
    ADD COLUMN IF NOT EXISTS scheduleid uuid,
    ADD COLUMN IF NOT EXISTS activityid uuid,
    ADD COLUMN IF NOT EXISTS date timestamp,
    ADD COLUMN IF NOT EXISTS code text,
    ADD COLUMN IF NOT EXISTS contactid uuid,
    ADD COLUMN IF NOT EXISTS objecttypeid integer;
CREATE TABLE IF NOT EXISTS note (id uuid PRIMARY KEY);
ALTER TABLE note ADD COLUMN IF NOT EXISTS firmid uuid,
    ADD COLUMN IF NOT EXISTS contactid uuid,
    ADD COLUMN IF NOT EXISTS date timestamp,
    ADD COLUMN IF NOT EXISTS ownerid uuid;

-- CustomReport1DB: the timesheet facts.
CREATE TABLE IF NOT EXISTS dbo.tt_timesheet_fact (contact_id uuid, timesheet_hours numeric, source_type text, timesheet_date timestamp);

-- ContactReportDB ("Money Paid"): contracts, their contacts and departments, and the accounting entries.
CREATE TABLE IF NOT EXISTS document (id uuid PRIMARY KEY);
ALTER TABLE document ADD COLUMN IF NOT EXISTS contractid uuid;
CREATE TABLE IF NOT EXISTS contract (id uuid PRIMARY KEY);
CREATE TABLE IF NOT EXISTS contracttocontact (contractid uuid, departmentid uuid, companyid uuid, contactid uuid);
CREATE TABLE IF NOT EXISTS department (id uuid PRIMARY KEY, companyid uuid, issoleproprietorship integer);
CREATE TABLE IF NOT EXISTS accounting (documentid uuid, contactid uuid, companyid uuid, money numeric);

-- Settings read by ContactReportDB, CustomReportDB and InfoFloInvoiceDB, shipped with their defaults.
CREATE TABLE IF NOT EXISTS serversetting (id uuid PRIMARY KEY);
ALTER TABLE serversetting ADD COLUMN IF NOT EXISTS key text, ADD COLUMN IF NOT EXISTS value text;
INSERT INTO serversetting (id, key, value)
SELECT gen_random_uuid(), d.key, d.value
FROM (VALUES ('Report_MultipleSelectSeparator', ','), ('General_Reporting_PermissionalUser', ''),
    ('InfoFlo_Invoice_Vendors', '[]'), ('InfoFlo_Invoice_InvoiceTypes', '[]')) AS d (key, value)
WHERE NOT EXISTS (SELECT 1 FROM serversetting s WHERE s.key = d.key);
