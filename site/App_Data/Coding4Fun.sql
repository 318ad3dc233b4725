-- Tables of the news, gallery and forum data layers (T-SQL, as SQL Server takes it).

CREATE TABLE [NewsEntry] (
    [NewsEntryId] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [NewsEntryGuid] UNIQUEIDENTIFIER NOT NULL DEFAULT NEWID(),
    [NewsEntryTitle] NVARCHAR(256) NULL,
    [NewsEntrySubtitle] NVARCHAR(256) NULL,
    [NewsEntryText] NVARCHAR(4000) NULL,
    [NewsEntryTeaser] NVARCHAR(4000) NULL,
    [NewsEntryAuthor] NVARCHAR(256) NULL,
    [NewsEntryPublishStartDate] DATETIME NULL,
    [NewsEntryPublishEndDate] DATETIME NULL,
    [NewsEntryModified] DATETIME NULL,
    [NewsEntryModifiedBy] NVARCHAR(256) NULL,
    [NewsEntryCreated] DATETIME NULL,
    [NewsEntryCreatedBy] NVARCHAR(256) NULL
);

CREATE TABLE [Gallery] (
    [GalleryId] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [GalleryGuid] UNIQUEIDENTIFIER NOT NULL DEFAULT NEWID(),
    [GalleryTitle] NVARCHAR(256) NULL,
    [GalleryDescription] NVARCHAR(4000) NULL,
    [GalleryAccessRoles] NVARCHAR(256) NULL,
    [GalleryModified] DATETIME NULL,
    [GalleryModifiedBy] NVARCHAR(256) NULL,
    [GalleryCreated] DATETIME NULL,
    [GalleryCreatedBy] NVARCHAR(256) NULL
);

CREATE TABLE [GalleryImage] (
    [GalleryImageId] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [GalleryImageGuid] UNIQUEIDENTIFIER NOT NULL DEFAULT NEWID(),
    [GalleryImageGalleryId] INT NULL,
    [GalleryImageTitle] NVARCHAR(256) NULL,
    [GalleryImageUrl] NVARCHAR(256) NULL,
    [GalleryImageWidth] INT NULL,
    [GalleryImageHeight] INT NULL,
    [GalleryImageIsLandscape] BIT NULL,
    [GalleryImageIsWidescreen] BIT NULL,
    [GalleryImageModified] DATETIME NULL,
    [GalleryImageModifiedBy] NVARCHAR(256) NULL,
    [GalleryImageCreated] DATETIME NULL,
    [GalleryImageCreatedBy] NVARCHAR(256) NULL
);

CREATE TABLE [ForumCategory] (
    [ForumCategoryId] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ForumCategoryGuid] UNIQUEIDENTIFIER NOT NULL DEFAULT NEWID(),
    [ForumCategoryTitle] NVARCHAR(256) NULL,
    [ForumCategoryOrderNumber] INT NULL,
    [ForumCategoryCreated] DATETIME NULL,
    [ForumCategoryCreatedBy] NVARCHAR(256) NULL,
    [ForumCategoryModified] DATETIME NULL,
    [ForumCategoryModifiedBy] NVARCHAR(256) NULL
);

CREATE TABLE [Forum] (
    [ForumId] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ForumGuid] UNIQUEIDENTIFIER NOT NULL DEFAULT NEWID(),
    [ForumTitle] NVARCHAR(256) NULL,
    [ForumLanguage] NVARCHAR(256) NULL,
    [ForumDescription] NVARCHAR(4000) NULL,
    [ForumModerator] NVARCHAR(256) NULL,
    [ForumAccessRoles] NVARCHAR(256) NULL,
    [ForumPublishRoles] NVARCHAR(256) NULL,
    [ForumCategoryId] INT NULL,
    [ForumAllowEmoticons] BIT NULL,
    [ForumAllowImages] BIT NULL,
    [ForumAllowFormating] BIT NULL,
    [ForumCreated] DATETIME NULL,
    [ForumCreatedBy] NVARCHAR(256) NULL,
    [ForumModified] DATETIME NULL,
    [ForumModifiedBy] NVARCHAR(256) NULL
);

CREATE TABLE [ForumPost] (
    [ForumPostId] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [ForumPostGuid] UNIQUEIDENTIFIER NOT NULL DEFAULT NEWID(),
    [ForumPostParentId] INT NULL,
    [ForumPostForumId] INT NULL,
    [ForumPostThreadId] INT NULL,
    [ForumPostTitle] NVARCHAR(256) NULL,
    [ForumPostText] NVARCHAR(4000) NULL,
    [ForumPostName] NVARCHAR(256) NULL,
    [ForumPostEmail] NVARCHAR(256) NULL,
    [ForumPostIpAddress] NVARCHAR(256) NULL,
    [ForumPostNotify] BIT NULL,
    [ForumPostModified] DATETIME NULL,
    [ForumPostModifiedBy] NVARCHAR(256) NULL,
    [ForumPostCreated] DATETIME NULL,
    [ForumPostCreatedBy] NVARCHAR(256) NULL
);
