-- 项目、我的文件、流程待办/已办、数据采集
USE evlatro;

-- ProjType：RoadTrans 路政、RoadRepair 养护小修、RoadCountry 县道、Bridge 桥梁、Protection 防护、Disaster 沿线灾害
CREATE TABLE ProjEntity (
  ProjId char(36) PRIMARY KEY, ProjType varchar(20) NOT NULL, ProjName varchar(200), Dqbh varchar(20), Jhnd int,
  Lc decimal(12,3), Jhtz decimal(16,2), Wctz decimal(16,2), Wcrq date,
  KEY (ProjType, Dqbh), KEY (Jhnd)
);

-- 我的文件：ParentId / FolderId 为 '0' 即根目录；DeleteMark 1 在回收站；IsShare 1 已共享
CREATE TABLE MyFileFolderEntity (
  FolderId char(36) PRIMARY KEY, ParentId varchar(36) NOT NULL DEFAULT '0', FolderName varchar(200), FolderType varchar(20),
  IsShare int NOT NULL DEFAULT 0, DeleteMark int NOT NULL DEFAULT 0, CreateUserId char(36), CreateDate datetime DEFAULT CURRENT_TIMESTAMP,
  KEY (CreateUserId)
);

CREATE TABLE MyFileInfoEntity (
  FileId char(36) PRIMARY KEY, FolderId varchar(36) NOT NULL DEFAULT '0', FileName varchar(200), FilePath varchar(500), FileSize varchar(50),
  FileExtensions varchar(20), FileType varchar(20), IsShare int NOT NULL DEFAULT 0, DeleteMark int NOT NULL DEFAULT 0,
  CreateUserId char(36), CreateDate datetime DEFAULT CURRENT_TIMESTAMP,
  KEY (CreateUserId), KEY (FolderId)
);

-- 文件夹与文件合一的列表（文件夹行 FileType 为 'folder'，FolderId 为其上级）
CREATE VIEW V_MyFile AS
  SELECT FolderId AS FileId, ParentId AS FolderId, FolderName AS FileName, NULL AS FilePath, NULL AS FileSize, NULL AS FileExtensions,
         'folder' AS FileType, IsShare, DeleteMark, CreateUserId, CreateDate FROM MyFileFolderEntity
  UNION ALL
  SELECT FileId, FolderId, FileName, FilePath, FileSize, FileExtensions, FileType, IsShare, DeleteMark, CreateUserId, CreateDate FROM MyFileInfoEntity;

-- 流程实例：KeyValue 业务主键，MakerList 当前环节待办人（逗号分隔的用户主键），IsFinish 1 已结束
CREATE TABLE WFProcessInstanceEntity (
  ProcessId char(36) PRIMARY KEY, KeyValue varchar(50), CustomName varchar(200), ActivityName varchar(100), MakerList varchar(1000),
  IsFinish int NOT NULL DEFAULT 0, CreateUserName varchar(50), CreateDate datetime DEFAULT CURRENT_TIMESTAMP,
  KEY (KeyValue)
);

-- 流程办理记录（已办）
CREATE TABLE WFProcessOperationHistory (
  HistoryId char(36) PRIMARY KEY, ProcessId char(36) NOT NULL, Content varchar(500), CreateUserId char(36), CreateDate datetime DEFAULT CURRENT_TIMESTAMP,
  KEY (ProcessId), KEY (CreateUserId)
);

-- 数据采集
CREATE TABLE T_Collect_Type (
  TypeId char(36) PRIMARY KEY, CodeType varchar(50) NOT NULL, OptionName varchar(100), KEY (CodeType)
);

CREATE TABLE T_Collect_Table (
  Xh char(36) PRIMARY KEY, TableName varchar(200), CodeType varchar(50), CreateDate datetime DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE T_Collect_Line_Point (
  ID char(36) PRIMARY KEY, TypeId char(36), GeomFromText longtext, PhotoUrls text, MediaUrls text, State int NOT NULL DEFAULT 1,
  CreateUserId char(36), CollectDate datetime DEFAULT CURRENT_TIMESTAMP,
  KEY (TypeId), KEY (CreateUserId)
);
