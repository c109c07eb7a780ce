-- Stand-in for DNN's database: the host tables (portals, tabs, modules, users, roles, profiles, lists, journal, notifications) and their seed.
-- Run by the stand-in host on first start, before the module's LanraVexNews.sql.

CREATE TABLE [Roles] (
    [RoleID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [PortalID] INTEGER NOT NULL,
    [RoleName] NVARCHAR(50) NOT NULL
);

CREATE TABLE [Portals] (
    [PortalID] INTEGER PRIMARY KEY,
    [PortalName] NVARCHAR(128) NOT NULL,
    [HomeDirectory] NVARCHAR(100) NOT NULL,
    [AdministratorRoleID] INTEGER REFERENCES [Roles]([RoleID]),
    [DefaultLanguage] NVARCHAR(10) NOT NULL DEFAULT 'en-US',
    [TimeZone] NVARCHAR(50) NOT NULL DEFAULT 'UTC',
    [UserTabID] INTEGER
);

CREATE TABLE [Tabs] (
    [TabID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [PortalID] INTEGER NOT NULL REFERENCES [Portals]([PortalID]),
    [TabName] NVARCHAR(200) NOT NULL,
    [Title] NVARCHAR(200),
    [TabOrder] INTEGER NOT NULL DEFAULT 0
);

-- One row per module instance: the tab it sits on, its title and the control DNN loads for it.
CREATE TABLE [Modules] (
    [ModuleID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [PortalID] INTEGER NOT NULL REFERENCES [Portals]([PortalID]),
    [TabID] INTEGER NOT NULL REFERENCES [Tabs]([TabID]),
    [ModuleTitle] NVARCHAR(256),
    [ControlSrc] NVARCHAR(256) NOT NULL,
    [PaneName] NVARCHAR(50) NOT NULL DEFAULT 'ContentPane',
    [ModuleOrder] INTEGER NOT NULL DEFAULT 0
);

-- PortalID is NULL for super users (hosts), who belong to every portal.
CREATE TABLE [Users] (
    [UserID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [PortalID] INTEGER REFERENCES [Portals]([PortalID]),
    [Username] NVARCHAR(100) NOT NULL UNIQUE COLLATE NOCASE,
    [FirstName] NVARCHAR(50),
    [LastName] NVARCHAR(50),
    [DisplayName] NVARCHAR(128) NOT NULL,
    [Email] NVARCHAR(256),
    [PasswordSalt] NVARCHAR(64) NOT NULL,
    -- hex SHA-256 of PasswordSalt + password (UTF-8)
    [PasswordHash] NVARCHAR(64) NOT NULL,
    [IsSuperUser] BIT NOT NULL DEFAULT 0,
    [CreatedOnDate] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE [UserRoles] (
    [UserRoleID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [UserID] INTEGER NOT NULL REFERENCES [Users]([UserID]),
    [RoleID] INTEGER NOT NULL REFERENCES [Roles]([RoleID])
);

CREATE TABLE [ProfilePropertyDefinition] (
    [PropertyDefinitionID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [PortalID] INTEGER NOT NULL,
    [PropertyCategory] NVARCHAR(50) NOT NULL,
    [PropertyName] NVARCHAR(50) NOT NULL,
    [ViewOrder] INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE [UserProfile] (
    [ProfileID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [UserID] INTEGER NOT NULL REFERENCES [Users]([UserID]),
    [PropertyDefinitionID] INTEGER NOT NULL REFERENCES [ProfilePropertyDefinition]([PropertyDefinitionID]),
    [PropertyValue] NTEXT,
    [LastUpdatedDate] DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE [Languages] (
    [LanguageID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [CultureCode] NVARCHAR(10) NOT NULL,
    [CultureName] NVARCHAR(200) NOT NULL
);

CREATE TABLE [PortalLanguages] (
    [PortalLanguageID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [PortalID] INTEGER NOT NULL REFERENCES [Portals]([PortalID]),
    [LanguageID] INTEGER NOT NULL REFERENCES [Languages]([LanguageID])
);

-- DNN's lists (countries, regions, ...): profile properties such as Country hold an EntryID.
CREATE TABLE [Lists] (
    [EntryID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [ListName] NVARCHAR(50) NOT NULL,
    [Value] NVARCHAR(100) NOT NULL,
    [Text] NVARCHAR(150) NOT NULL,
    [ParentID] INTEGER NOT NULL DEFAULT 0,
    [PortalID] INTEGER NOT NULL DEFAULT -1,
    [SortOrder] INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE [Journal] (
    [JournalID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [JournalTypeID] INTEGER NOT NULL,
    [PortalID] INTEGER NOT NULL,
    [TabID] INTEGER NOT NULL,
    [UserID] INTEGER NOT NULL,
    [ProfileID] INTEGER NOT NULL,
    [SocialGroupID] INTEGER NOT NULL,
    [Title] NVARCHAR(255),
    -- JSON of the item's Title, Url and Description
    [ItemData] NTEXT,
    [ContentItemID] INTEGER NOT NULL,
    [SecuritySet] NVARCHAR(2000),
    [DateCreated] DATETIME NOT NULL
);

-- Notifications (NotificationsController.SendNotification), to roles (names) and users (ids), comma-separated.
CREATE TABLE [Notifications] (
    [NotificationID] INTEGER PRIMARY KEY AUTOINCREMENT,
    [PortalID] INTEGER NOT NULL,
    [Subject] NVARCHAR(400),
    [Body] NTEXT,
    [Context] NVARCHAR(200),
    [SenderUserID] INTEGER NOT NULL,
    [ToRoles] NVARCHAR(2000),
    [ToUserIDs] NVARCHAR(2000),
    [CreatedOnDate] DATETIME NOT NULL
);

-- Seed: portal 0 with one page (Home) holding one LanraVexNews module, and the administrator (admin / admin).
INSERT INTO [Roles] ([RoleID], [PortalID], [RoleName]) VALUES (0, 0, 'Administrators');
INSERT INTO [Roles] ([RoleID], [PortalID], [RoleName]) VALUES (1, 0, 'Registered Users');

INSERT INTO [Portals] ([PortalID], [PortalName], [HomeDirectory], [AdministratorRoleID], [DefaultLanguage], [TimeZone], [UserTabID])
VALUES (0, 'My Website', 'Portals/0/', 0, 'en-US', 'UTC', 1);

INSERT INTO [Tabs] ([TabID], [PortalID], [TabName], [Title], [TabOrder]) VALUES (1, 0, 'Home', '', 1);

INSERT INTO [Modules] ([ModuleID], [PortalID], [TabID], [ModuleTitle], [ControlSrc], [PaneName], [ModuleOrder])
VALUES (1, 0, 1, 'News', 'DesktopModules/LanraVexNews/ViewLanraVexNews.ascx', 'ContentPane', 1);

INSERT INTO [Users] ([UserID], [PortalID], [Username], [FirstName], [LastName], [DisplayName], [Email], [PasswordSalt], [PasswordHash], [IsSuperUser])
VALUES (1, 0, 'admin', 'Site', 'Administrator', 'Administrator', 'admin@localhost', 'Xq7Lm2Vd',
        '70026eff97b422bbb15f7127bddaa3c3d8d746d2a4ac78f754395d56a989c5cc', 0);

INSERT INTO [UserRoles] ([UserID], [RoleID]) VALUES (1, 0);
INSERT INTO [UserRoles] ([UserID], [RoleID]) VALUES (1, 1);

INSERT INTO [Languages] ([LanguageID], [CultureCode], [CultureName]) VALUES (1, 'en-US', 'English (United States)');
INSERT INTO [PortalLanguages] ([PortalID], [LanguageID]) VALUES (0, 1);

INSERT INTO [ProfilePropertyDefinition] ([PortalID], [PropertyCategory], [PropertyName], [ViewOrder]) VALUES
    (0, 'Name', 'FirstName', 1),
    (0, 'Name', 'LastName', 2),
    (0, 'Address', 'Street', 3),
    (0, 'Address', 'City', 4),
    (0, 'Address', 'Region', 5),
    (0, 'Address', 'Country', 6),
    (0, 'Address', 'PostalCode', 7),
    (0, 'Contact Info', 'Telephone', 8),
    (0, 'Contact Info', 'Cell', 9),
    (0, 'Contact Info', 'Website', 10),
    (0, 'Basic', 'Photo', 11),
    (0, 'Basic', 'Biography', 12);

INSERT INTO [UserProfile] ([UserID], [PropertyDefinitionID], [PropertyValue])
SELECT 1, [PropertyDefinitionID], CASE [PropertyName] WHEN 'FirstName' THEN 'Site' ELSE 'Administrator' END
FROM [ProfilePropertyDefinition] WHERE [PortalID] = 0 AND [PropertyName] IN ('FirstName', 'LastName');
