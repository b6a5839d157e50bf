-- 用户、组织机构、部门、用户关系、项目授权、菜单与附件
USE evlatro;

-- ParentId 为 "0" 表示顶级
CREATE TABLE OrganizeEntity (
  OrganizeId varchar(50) PRIMARY KEY, ParentId varchar(50) NOT NULL DEFAULT '0', FullName varchar(100)
);

-- ParentId 为 "0" 表示机构下的顶级部门
CREATE TABLE DepartmentEntity (
  DepartmentId varchar(50) PRIMARY KEY, OrganizeId varchar(50), ParentId varchar(50) NOT NULL DEFAULT '0', FullName varchar(100),
  KEY (OrganizeId)
);

-- UserId 与登录账户 MasterId 相同时为该账户的用户；Password 与登录密码同样存储；State 1 启用，0 禁用
CREATE TABLE UserEntity (
  UserId char(36) PRIMARY KEY, Account varchar(50), RealName varchar(50), Password varchar(64), Signature varchar(200), HeadIcon varchar(200),
  OrganizeId varchar(50), DepartmentId varchar(50), RoleId varchar(50), DutyId varchar(50), PostId varchar(50), State int NOT NULL DEFAULT 1,
  KEY (Account), KEY (OrganizeId), KEY (DepartmentId)
);

-- Category：1 部门，2 角色，3 岗位，4 职位
CREATE TABLE UserRelationEntity (
  UserRelationId char(36) PRIMARY KEY, UserId char(36) NOT NULL, Category int NOT NULL, ObjectId varchar(50) NOT NULL,
  KEY (UserId), KEY (ObjectId)
);

CREATE TABLE ModuleFormInstanceEntity (
  FormInstanceId char(36) PRIMARY KEY, ObjectId varchar(50)
);

CREATE TABLE ProjectAUZEntity (
  ProjectAUZId char(36) PRIMARY KEY, UserId char(36) NOT NULL, ProjectManageID varchar(50),
  KEY (UserId)
);

CREATE TABLE MenuManageEntity (
  MenuManage_id char(36) PRIMARY KEY, RoleId varchar(50), KEY (RoleId)
);

CREATE TABLE Base_MenuManageEntity (
  Base_MenuManage_id char(36) PRIMARY KEY, RoleId varchar(50), KEY (RoleId)
);

-- RecordId 为附件所属记录的主键
CREATE TABLE OA_FileInfoEntity (
  FileId char(36) PRIMARY KEY, RecordId varchar(50), FileName varchar(200), FilePath varchar(500),
  KEY (RecordId)
);

-- 机构主键“省公路局”即管理员登录账户的 Dept（会话的 CompanyId）
INSERT INTO OrganizeEntity (OrganizeId, ParentId, FullName) VALUES
  ('省公路局', '0', '省公路局'),
  ('d0000000-0000-4000-8000-000000000002', '省公路局', '哈尔滨公路管理处'),
  ('d0000000-0000-4000-8000-000000000003', '省公路局', '齐齐哈尔公路管理处');

INSERT INTO DepartmentEntity (DepartmentId, OrganizeId, ParentId, FullName) VALUES
  ('e0000000-0000-4000-8000-000000000001', '省公路局', '0', '办公室'),
  ('e0000000-0000-4000-8000-000000000002', '省公路局', '0', '养护科'),
  ('e0000000-0000-4000-8000-000000000003', 'd0000000-0000-4000-8000-000000000002', '0', '路政科'),
  ('e0000000-0000-4000-8000-000000000004', 'd0000000-0000-4000-8000-000000000002', 'e0000000-0000-4000-8000-000000000003', '巡查组');

-- 管理员账户的用户（主键为其 MasterId，密码为其登录密码）
INSERT INTO UserEntity (UserId, Account, RealName, Password, OrganizeId, DepartmentId, State)
SELECT MasterId, LoginName, MasterName, PassWord, '省公路局', 'e0000000-0000-4000-8000-000000000001', 1
FROM M_T_Rule_Master WHERE MasterId = 'a0000000-0000-4000-8000-000000000001';
INSERT INTO UserRelationEntity (UserRelationId, UserId, Category, ObjectId) VALUES
  ('f0000000-0000-4000-8000-000000000001', 'a0000000-0000-4000-8000-000000000001', 1, 'e0000000-0000-4000-8000-000000000001');

INSERT INTO OA_FileInfoEntity (FileId, RecordId, FileName, FilePath) VALUES
  ('f1000000-0000-4000-8000-000000000001', 'f2000000-0000-4000-8000-000000000001', '养护通知.docx', '~/Resource/UploadFile/OA/养护通知.docx'),
  ('f1000000-0000-4000-8000-000000000002', 'f2000000-0000-4000-8000-000000000001', '附表.xlsx', '~/Resource/UploadFile/OA/附表.xlsx'),
  ('f1000000-0000-4000-8000-000000000003', 'f2000000-0000-4000-8000-000000000002', '巡查通报.pdf', '~/Resource/UploadFile/OA/巡查通报.pdf');
