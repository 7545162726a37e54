-- Tables, and what the non-SQL-Server SQL of RENRELOR.Base calls that PostgreSQL lacks.
CREATE TABLE XD_sys_config (
    sys_cfgname  varchar(100) PRIMARY KEY,
    sys_cfgValue varchar(4000)
);

CREATE TABLE F_Attachment (
    ID          serial PRIMARY KEY,
    AttGuid     varchar(50) NOT NULL UNIQUE,
    FileName    varchar(500),
    FileSize    int,
    FileType    varchar(50),
    VirtualPath varchar(1000),
    GroupGuid   varchar(50),
    GroupType   varchar(100),
    AddUGuid    varchar(50),
    AddUName    varchar(100),
    AddDate     timestamp
);

CREATE TABLE DUAL (DUMMY varchar(1));
INSERT INTO DUAL VALUES ('X');

CREATE FUNCTION nvl(anycompatible, anycompatible) RETURNS anycompatible
    LANGUAGE sql IMMUTABLE AS 'SELECT coalesce($1, $2)';

CREATE SCHEMA CreatedFactoryAlg;

CREATE TABLE CreatedFactoryAlg.XD_SequenceNum (
    SNName   varchar(100),
    SNFlag   varchar(100),
    MaxValue int NOT NULL,
    PRIMARY KEY (SNName, SNFlag)
);

-- The next number of a sequence: the stored one plus one, 1 for a new sequence.
CREATE FUNCTION CreatedFactoryAlg.XD_SequenceNum_GetMaxValue(p_name varchar, p_flag varchar) RETURNS int
    LANGUAGE sql STABLE AS
    'SELECT coalesce((SELECT MaxValue FROM CreatedFactoryAlg.XD_SequenceNum WHERE SNName = p_name AND SNFlag = p_flag), 0) + 1';
