-- 数据库、账号与表结构（首次启动时由 scripts/start.sh 载入）
CREATE DATABASE IF NOT EXISTS evlatro CHARACTER SET utf8mb4;
CREATE DATABASE IF NOT EXISTS DB_View_Highways CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'evlatro'@'127.0.0.1' IDENTIFIED BY 'evlatro';
CREATE USER IF NOT EXISTS 'evlatro'@'localhost' IDENTIFIED BY 'evlatro';
GRANT ALL ON *.* TO 'evlatro'@'127.0.0.1';
GRANT ALL ON *.* TO 'evlatro'@'localhost';
USE evlatro;

-- T-SQL DATEDIFF(DAY|MINUTE, a, b)：所跨的日、分钟边界数（SqlRewrite 改写为此函数）
CREATE FUNCTION tsql_datediff(unit varchar(10), a datetime, b datetime) RETURNS bigint DETERMINISTIC
  RETURN CASE upper(unit) WHEN 'DAY' THEN DATEDIFF(b, a)
    WHEN 'MINUTE' THEN TIMESTAMPDIFF(MINUTE, DATE_FORMAT(a, '%Y-%m-%d %H:%i:00'), DATE_FORMAT(b, '%Y-%m-%d %H:%i:00')) END;

CREATE TABLE D_C_XZQH (
  Xzqh varchar(20) PRIMARY KEY, Xzqhmc varchar(100), Jb int, Sjxzqh varchar(20), Sjxzqhmc varchar(100)
);

CREATE TABLE M_T_Rule_Master (
  MasterId char(36) PRIMARY KEY, LoginName varchar(50) NOT NULL UNIQUE, PassWord varchar(64), MasterName varchar(50),
  Telephone varchar(30), Dept varchar(100), MacAdd varchar(64), WhetherToEnable int NOT NULL DEFAULT 1, Dqbh varchar(20),
  CreateDate datetime DEFAULT CURRENT_TIMESTAMP, UpdateDate datetime
);

CREATE VIEW M_P_V_Rule_Master AS
  SELECT m.MasterId, m.LoginName, m.PassWord, m.MasterName, m.Telephone, m.Dept, m.MacAdd, m.WhetherToEnable, m.Dqbh,
         x.Xzqhmc AS Dqbhmc, m.CreateDate, m.UpdateDate
  FROM M_T_Rule_Master m LEFT JOIN D_C_XZQH x ON x.Xzqh = m.Dqbh;

CREATE TABLE MobileEntity (
  MobileId char(36) PRIMARY KEY, UserId char(36), DeviceId varchar(64), Token varchar(64), Time datetime, Ip varchar(50), LoginType varchar(2),
  KEY (UserId)
);

CREATE TABLE LogEntity (
  LogId char(36) PRIMARY KEY, CategoryId int, OperateTypeId varchar(10), OperateType varchar(50), OperateAccount varchar(50),
  OperateUserId varchar(50), OperateTime datetime DEFAULT CURRENT_TIMESTAMP, Module varchar(100), ExecuteResult int, ExecuteResultJson text
);

CREATE TABLE ModuleEntity (
  ModuleId char(36) PRIMARY KEY, FullName varchar(50), Icon varchar(100), SortCode int
);

CREATE TABLE ModuleButtonEntity (
  ModuleButtonId char(36) PRIMARY KEY, ModuleId char(36), FullName varchar(50), SortCode int
);

-- 授权：ObjectId 为用户，ItemType 1 模块 / 2 按钮，ItemId 为模块或按钮主键
CREATE TABLE Base_Authorize (
  AuthorizeId char(36) PRIMARY KEY, ObjectId char(36) NOT NULL, ItemType int NOT NULL, ItemId char(36) NOT NULL
);

-- DbConnection 为 Web.config 中的连接字符串名称
CREATE TABLE Base_DatabaseLink (
  DatabaseLinkId varchar(50) PRIMARY KEY, DbConnection varchar(100) NOT NULL
);
