-- Tables of Mono's SQLite membership and role providers and of the profile stand-in (stubs/profile), with the roles and the first administrator.
CREATE TABLE Users (
    pId CHAR(36) NOT NULL PRIMARY KEY,
    Username VARCHAR(255) NOT NULL,
    ApplicationName VARCHAR(255) NOT NULL,
    Email VARCHAR(128) NOT NULL,
    Comment VARCHAR(128) NOT NULL ON CONFLICT REPLACE DEFAULT '',
    Password VARCHAR(255) NOT NULL,
    PasswordQuestion VARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT '',
    PasswordAnswer VARCHAR(255) NOT NULL ON CONFLICT REPLACE DEFAULT '',
    IsApproved BOOLEAN NULL,
    LastActivityDate DATETIME NULL,
    LastLoginDate DATETIME NULL,
    LastPasswordChangedDate DATETIME NULL,
    CreationDate DATETIME NULL,
    IsOnLine BOOLEAN NULL,
    IsLockedOut BOOLEAN NULL,
    LastLockedOutDate DATETIME NULL,
    FailedPasswordAttemptCount INTEGER NULL,
    FailedPasswordAttemptWindowStart DATETIME NULL,
    FailedPasswordAnswerAttemptCount INTEGER NULL,
    FailedPasswordAnswerAttemptWindowStart DATETIME NULL,
    UNIQUE (Username, ApplicationName)
);
CREATE TABLE Roles (
    Rolename VARCHAR(255) NOT NULL,
    ApplicationName VARCHAR(255) NOT NULL,
    PRIMARY KEY (Rolename, ApplicationName)
);
CREATE TABLE UsersInRoles (
    Username VARCHAR(255) NOT NULL,
    Rolename VARCHAR(255) NOT NULL,
    ApplicationName VARCHAR(255) NOT NULL,
    PRIMARY KEY (Username, Rolename, ApplicationName)
);
CREATE TABLE ProfileValues (
    ApplicationName VARCHAR(255) NOT NULL,
    UserName VARCHAR(255) NOT NULL,
    Name VARCHAR(255) NOT NULL,
    Value TEXT NULL,
    PRIMARY KEY (ApplicationName, UserName, Name)
);

INSERT INTO Roles (Rolename, ApplicationName) VALUES ('Administrators', 'Coding4Fun');
INSERT INTO Roles (Rolename, ApplicationName) VALUES ('Moderators', 'Coding4Fun');
INSERT INTO Roles (Rolename, ApplicationName) VALUES ('Members', 'Coding4Fun');
INSERT INTO Roles (Rolename, ApplicationName) VALUES ('Authors', 'Coding4Fun');
INSERT INTO Roles (Rolename, ApplicationName) VALUES ('Advertisers', 'Coding4Fun');

-- admin / Admin#2026 (HMACSHA1 with the machineKey validationKey of Web.config)
INSERT INTO Users (pId, Username, ApplicationName, Email, Comment, Password, IsApproved, LastActivityDate, LastLoginDate,
    LastPasswordChangedDate, CreationDate, IsOnLine, IsLockedOut, LastLockedOutDate, FailedPasswordAttemptCount,
    FailedPasswordAttemptWindowStart, FailedPasswordAnswerAttemptCount, FailedPasswordAnswerAttemptWindowStart)
VALUES ('6f1c2a52-3f0e-4d55-9b7e-2f4a8c1d0e01', 'admin', 'Coding4Fun', 'admin@localhost', '', 'Kou45JMPBrjWhRPh06EOYSl+bHw=', 1,
    '2026-01-01 00:00:00', '2026-01-01 00:00:00', '2026-01-01 00:00:00', '2026-01-01 00:00:00', 0, 0, '2026-01-01 00:00:00', 0,
    '2026-01-01 00:00:00', 0, '2026-01-01 00:00:00');
INSERT INTO UsersInRoles (Username, Rolename, ApplicationName) VALUES ('admin', 'Administrators', 'Coding4Fun');
