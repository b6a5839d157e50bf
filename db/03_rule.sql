-- 用户组、功能权限、首页字段规则、用户管养单位、角色、计划项目等级类型
USE evlatro;

CREATE TABLE M_T_Rule_GroupManager (
  GroupId char(36) PRIMARY KEY, GroupName varchar(50) NOT NULL UNIQUE
);
CREATE VIEW M_P_V_Rule_GroupManager AS SELECT GroupId, GroupName FROM M_T_Rule_GroupManager;

-- ActionTypeid 1006 为功能权限
CREATE TABLE M_T_Rule_Action (
  ActionId varchar(50) PRIMARY KEY, ActionName varchar(50), ActionTypeid int NOT NULL
);
CREATE VIEW T_V_Rule_Action AS SELECT ActionId, ActionName, ActionTypeid FROM M_T_Rule_Action;

-- 关联表：删除用户、用户组或功能时其关联随之删除
CREATE TABLE M_T_Rule_MasterGroup (
  MasterId char(36) NOT NULL, GroupId char(36) NOT NULL, CreateMasterId char(36), CreateDate datetime DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (MasterId, GroupId),
  FOREIGN KEY (MasterId) REFERENCES M_T_Rule_Master (MasterId) ON DELETE CASCADE,
  FOREIGN KEY (GroupId) REFERENCES M_T_Rule_GroupManager (GroupId) ON DELETE CASCADE
);
CREATE TABLE M_T_Rule_ActionGroup (
  GroupId char(36) NOT NULL, ActionId varchar(50) NOT NULL, PRIMARY KEY (GroupId, ActionId),
  FOREIGN KEY (GroupId) REFERENCES M_T_Rule_GroupManager (GroupId) ON DELETE CASCADE,
  FOREIGN KEY (ActionId) REFERENCES M_T_Rule_Action (ActionId) ON DELETE CASCADE
);
CREATE TABLE M_T_Rule_ActionMaster (
  MasterId char(36) NOT NULL, ActionId varchar(50) NOT NULL, PRIMARY KEY (MasterId, ActionId),
  FOREIGN KEY (MasterId) REFERENCES M_T_Rule_Master (MasterId) ON DELETE CASCADE,
  FOREIGN KEY (ActionId) REFERENCES M_T_Rule_Action (ActionId) ON DELETE CASCADE
);
CREATE VIEW T_V_Rule_MasterGroup AS
  SELECT mg.MasterId, m.MasterName, mg.GroupId, g.GroupName, mg.CreateMasterId, mg.CreateDate
  FROM M_T_Rule_MasterGroup mg JOIN M_T_Rule_Master m ON m.MasterId = mg.MasterId JOIN M_T_Rule_GroupManager g ON g.GroupId = mg.GroupId;
CREATE VIEW T_V_Rule_ActionGroup AS
  SELECT ag.GroupId, g.GroupName, ag.ActionId, a.ActionName, a.ActionTypeid
  FROM M_T_Rule_ActionGroup ag JOIN M_T_Rule_GroupManager g ON g.GroupId = ag.GroupId JOIN M_T_Rule_Action a ON a.ActionId = ag.ActionId;
CREATE VIEW T_V_Rule_ActionMaster AS
  SELECT am.MasterId, m.MasterName, am.ActionId, a.ActionName, a.ActionTypeid
  FROM M_T_Rule_ActionMaster am JOIN M_T_Rule_Master m ON m.MasterId = am.MasterId JOIN M_T_Rule_Action a ON a.ActionId = am.ActionId;

CREATE TABLE M_T_Rule_MasterGydwbm (
  MasterId char(36) NOT NULL, Gydwbm varchar(50) NOT NULL, PRIMARY KEY (MasterId, Gydwbm),
  FOREIGN KEY (MasterId) REFERENCES M_T_Rule_Master (MasterId) ON DELETE CASCADE
);

-- 首页字段显示规则：EnabledStatus 为 2、3 时该字段不显示
CREATE TABLE M_T_Rule_Index (
  IndexName varchar(50) NOT NULL, PropertyType varchar(50) NOT NULL, EnabledStatus varchar(2) NOT NULL, PRIMARY KEY (IndexName, PropertyType)
);

CREATE TABLE RoleEntity (
  RoleId char(36) PRIMARY KEY, OrganizeId char(36), Category int, EnCode varchar(50), FullName varchar(50), EnabledMark int, SortCode int,
  Description varchar(200), DataAuthorize varchar(10), CreateDate datetime, CreateUserId varchar(50), CreateUserName varchar(50),
  ModifyDate datetime, ModifyUserId varchar(50), ModifyUserName varchar(50), KEY (OrganizeId)
);

CREATE TABLE T_Plan_ProjectGrade_TypeEntity (
  Id char(36) PRIMARY KEY, TextExplain text NOT NULL, PicUrl varchar(200), CreateDate datetime
);
