-- Seed content of the start: two categories and five articles of portal 0 by the administrator (user 1).
-- Dates are relative to the time the seed runs, so that all five are published.

INSERT INTO [LanraVexNews_Categories] ([CategoryID], [PortalID], [ParentCategoryID], [CategoryName], [CategoryText], [Position])
VALUES (1, 0, NULL, 'Company News', 'News from the company.', 1),
       (2, 0, NULL, 'Product Updates', 'Releases and changes of our products.', 2);

INSERT INTO [LanraVexNews_Articles] ([ArticleID], [PortalID], [UserID], [Title], [Summary], [Article], [TitleLink], [DateAdded], [LastModified], [PublishDate])
VALUES
    (1, 0, 1, 'Welcome to our news',
     '&lt;p&gt;This is the first article of the news module.&lt;/p&gt;',
     '&lt;p&gt;This is the first article of the news module. Articles are listed newest first.&lt;/p&gt;',
     'welcome-to-our-news',
     datetime('now', '-10 days'), datetime('now', '-10 days'), datetime('now', '-10 days')),
    (2, 0, 1, 'Version 2.0 released',
     '&lt;p&gt;The new version brings a faster editor and a cleaner layout.&lt;/p&gt;',
     '&lt;p&gt;The new version brings a faster editor and a cleaner layout. Update from the downloads page.&lt;/p&gt;',
     'version-2-0-released',
     datetime('now', '-7 days'), datetime('now', '-7 days'), datetime('now', '-7 days')),
    (3, 0, 1, 'New office opened',
     '&lt;p&gt;Our second office opened its doors this week.&lt;/p&gt;',
     '&lt;p&gt;Our second office opened its doors this week. Visitors are welcome.&lt;/p&gt;',
     'new-office-opened',
     datetime('now', '-5 days'), datetime('now', '-5 days'), datetime('now', '-5 days')),
    (4, 0, 1, 'Security update 2.0.1',
     '&lt;p&gt;A small update fixes two security issues.&lt;/p&gt;',
     '&lt;p&gt;A small update fixes two security issues. All users should install it.&lt;/p&gt;',
     'security-update-2-0-1',
     datetime('now', '-2 days'), datetime('now', '-2 days'), datetime('now', '-2 days')),
    (5, 0, 1, 'Team event next month',
     '&lt;p&gt;The whole team meets for a day of talks and games.&lt;/p&gt;',
     '&lt;p&gt;The whole team meets for a day of talks and games. Details follow.&lt;/p&gt;',
     'team-event-next-month',
     datetime('now', '-1 days'), datetime('now', '-1 days'), datetime('now', '-1 days'));

INSERT INTO [LanraVexNews_ArticleCategories] ([ArticleID], [CategoryID])
VALUES (1, 1), (2, 2), (3, 1), (4, 2), (5, 1);

-- A sub-category of Product Updates, a tag and an author group, to try the list's filters
-- (Event=1&SRC=1&TagIDQS=1, Event=1&SRC=1&AuthorGrpIDQS=1, catid=2&cat_module=1).
INSERT INTO [LanraVexNews_Categories] ([CategoryID], [PortalID], [ParentCategoryID], [CategoryName], [CategoryText], [Position])
VALUES (3, 0, 2, 'Security', 'Security fixes.', 3);
UPDATE [LanraVexNews_ArticleCategories] SET [CategoryID] = 3 WHERE [ArticleID] = 4;
INSERT INTO [LanraVexNews_Tags] ([TagID], [PortalID], [Name]) VALUES (1, 0, 'Releases');
INSERT INTO [LanraVexNews_ArticleTags] ([ArticleID], [TagID]) VALUES (2, 1), (4, 1);
INSERT INTO [LanraVexNews_AuthorGroups] ([AuthorGroupID], [PortalID], [GroupName]) VALUES (1, 0, 'Staff');
INSERT INTO [LanraVexNews_AuthorGroupMembers] ([AuthorGroupID], [UserID]) VALUES (1, 1);

-- The administrator's author profile (its image is SeedFiles/Users/admin.png, which start.sh copies into the portal's
-- folder) and the start module shows it in an opened article.
INSERT INTO [LanraVexNews_AuthorProfile] ([UserID], [PortalID], [Profile], [ProfileImage])
VALUES (1, 0, 'Writes the news of this site.', 'Users/admin.png');

INSERT INTO [LanraVexNews_ModuleSettings] ([ModuleID], [SettingName], [SettingValue]) VALUES (1, 'ShowAuthorsProfile', 'True');
-- A document of "Version 2.0 released" (its file is in SeedFiles, copied into the portal's folder by the start).
INSERT INTO [LanraVexNews_Documents] ([ArticleID], [Title], [Description], [FileName], [FileSize], [UserID])
VALUES (2, 'Release notes', 'What changed in 2.0.', 'release-notes.txt', 66, 1);

-- Links of "Version 2.0 released": a web address and the security update that followed.
INSERT INTO [LanraVexNews_ArticleLinks] ([ArticleID], [LinkType], [Title], [URL], [LinkedArticleID], [Target], [Position])
VALUES (2, 'URL', 'Project site', 'http://127.0.0.1/', NULL, '_blank', 1),
       (2, 'Document', NULL, NULL, 4, '_self', 2);

-- The news module shows related articles and takes votes; "Version 2.0 released" is related to the security update and the welcome.
INSERT INTO [LanraVexNews_ModuleSettings] ([ModuleID], [SettingName], [SettingValue]) VALUES (1, 'EnableRelatedArticles', 'True'), (1, 'EnableArticleVoting', 'True');
INSERT INTO [LanraVexNews_RelatedArticles] ([ArticleID], [RelatedArticleID], [Position]) VALUES (2, 4, 1), (2, 1, 2);

-- Gallery 1 with a placeholder image (SeedFiles), shown in the text of "New office opened"; a click opens it in the lightbox.
INSERT INTO [LanraVexNews_GalleryItems] ([ObjectID], [GalleryID], [FileName]) VALUES (1, 1, 'LanraVexNews/Gallery/placeholder.png');
UPDATE [LanraVexNews_Articles] SET [ArticleGalleryID] = 1, [Article] = [Article] || '&lt;p&gt;&lt;!--LanraVexNewsGalleryLink itemid=1--&gt;&lt;a href=&quot;&lt;!--LanraVexNewsImage pid=1--&gt;&quot; data-lightbox=&quot;article&quot;&gt;&lt;img src=&quot;&lt;!--LanraVexNewsImage pid=1--&gt;&quot; alt=&quot;The new office&quot; /&gt;&lt;/a&gt;&lt;!--/LanraVexNewsGalleryLink --&gt;&lt;/p&gt;' WHERE [ArticleID] = 3;

-- "Team event next month" is an event (the module lists articles and event dates together): its date takes sign-ups
-- (attending / not attending / maybe) and has a registration form of one custom field.
UPDATE [LanraVexNews_Articles] SET [EventArticle] = 1 WHERE [ArticleID] = 5;
INSERT INTO [LanraVexNews_Events] ([RecurringID], [ArticleID], [StartDate], [EndDate], [EventType], [RegistrationCFtemplateID])
VALUES (100, 5, datetime('now', '+30 days'), datetime('now', '+30 days', '+3 hours'), 1, 100);
INSERT INTO [LanraVexNews_CustomFields] ([CustomFieldID], [TemplateGroupID], [ControlTypeID], [Label], [IsRequired], [Position]) VALUES (100, 100, 1, 'Company', 1, 1);
INSERT INTO [LanraVexNews_ModuleSettings] ([ModuleID], [SettingName], [SettingValue]) VALUES (1, 'ShowOnlyEvents', 'True');
