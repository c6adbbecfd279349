CREATE ROLE crm LOGIN PASSWORD 'crm';
CREATE DATABASE crm OWNER crm;
\c crm
SET ROLE crm;
CREATE TABLE "OR_Person" ("Id" numeric, "PsnNum" text);
CREATE TABLE "BA_SysEnType" ("Id" numeric, "Name" text, "Describe" text);
CREATE TABLE "CUS_Customer" ("Id" numeric, "CompanyName" text);
CREATE TABLE "CUS_Contacts" ("Id" numeric, "Name" text);
CREATE TABLE "WP_VisitPlanRecord" ("Id" numeric PRIMARY KEY, "Date" text, "Time" text, "IdPlanType" numeric,
    "IdCreater" numeric, "IdCustomer" numeric, "IdVisitor" numeric,
    "SpecialMemo" text NOT NULL DEFAULT '', "IsPushInfo" boolean NOT NULL DEFAULT false);
