-- 地图与移动端：路网设施视图 T_V_*（路段、桥、涵、隧、渡在 db/05_trees.sql 的基础表上），其余设施各一张基础表，
-- 建制村、自然村、乡镇养护站，资产照片，桥梁评定，规划项目及其选项，项目标识，消息与收藏
USE evlatro;

INSERT IGNORE INTO Base_DatabaseLink (DatabaseLinkId, DbConnection) VALUES ('1', 'EvlaTroDb');

-- 资产照片：Lx 资产类别（gl 路段 / ql 桥梁 / hd 涵洞 / sd 隧道 / dk 渡口），Guid 资产，Number 序号
CREATE TABLE T_Photo (
  Id char(36) PRIMARY KEY, Lx varchar(10) NOT NULL, Guid char(36) NOT NULL, Number int NOT NULL, Url varchar(200) NOT NULL, KEY (Lx, Guid)
);
-- 桥梁技术状况评定：Pddj 评定等级 1..5 类，4、5 类为危桥
CREATE TABLE T_BridgeEvaluate (Guid char(36) PRIMARY KEY, Pddj varchar(2) NOT NULL);

-- 设施：编码、名称、中心桩号，所在路线、行政等级、区县、管养单位（同 T_Bridge）
CREATE TABLE T_Crossing (Guid char(36) PRIMARY KEY, Pjdkbm varchar(40), Pjdkmc varchar(100), Zxzh decimal(10,3), Lxbm varchar(20), Wzlxbm varchar(40), Lxmc varchar(100), Xzdj varchar(10), Xzqh varchar(20), Gydw varchar(20), KEY (Xzqh));
CREATE TABLE T_TollStation (Guid char(36) PRIMARY KEY, Sfzbm varchar(40), Sfzmc varchar(100), Zxzh decimal(10,3), Lxbm varchar(20), Wzlxbm varchar(40), Lxmc varchar(100), Xzdj varchar(10), Xzqh varchar(20), Gydw varchar(20), KEY (Xzqh));
CREATE TABLE T_GasStation (Guid char(36) PRIMARY KEY, Jyzbm varchar(40), Jyzmc varchar(100), Zxzh decimal(10,3), Lxbm varchar(20), Wzlxbm varchar(40), Lxmc varchar(100), Xzdj varchar(10), Xzqh varchar(20), Gydw varchar(20), KEY (Xzqh));
CREATE TABLE T_IntermodulationStation (Guid char(36) PRIMARY KEY, Jdzbm varchar(40), Jdzmc varchar(100), Zxzh decimal(10,3), Lxbm varchar(20), Wzlxbm varchar(40), Lxmc varchar(100), Xzdj varchar(10), Xzqh varchar(20), Gydw varchar(20), KEY (Xzqh));
CREATE TABLE T_ConservationCenter (Guid char(36) PRIMARY KEY, Yhgqbm varchar(40), Yhgqmc varchar(100), Zxzh decimal(10,3), Lxbm varchar(20), Wzlxbm varchar(40), Lxmc varchar(100), Xzdj varchar(10), Xzqh varchar(20), Gydw varchar(20), KEY (Xzqh));
CREATE TABLE T_ServiceArea (Guid char(36) PRIMARY KEY, Fwqbm varchar(40), Fwqmc varchar(100), Zxzh decimal(10,3), Lxbm varchar(20), Wzlxbm varchar(40), Lxmc varchar(100), Xzdj varchar(10), Xzqh varchar(20), Gydw varchar(20), KEY (Xzqh));
CREATE TABLE T_RoadRamp (Guid char(36) PRIMARY KEY, Zdbm varchar(40), Zdmc varchar(100), Zxzh decimal(10,3), Lxbm varchar(20), Wzlxbm varchar(40), Lxmc varchar(100), Xzdj varchar(10), Xzqh varchar(20), Gydw varchar(20), KEY (Xzqh));
CREATE TABLE T_OverrunDetectionStation (Guid char(36) PRIMARY KEY, Cxjczbm varchar(40), Cxjczmc varchar(100), Zxzh decimal(10,3), Lxbm varchar(20), Wzlxbm varchar(40), Lxmc varchar(100), Xzdj varchar(10), Xzqh varchar(20), Gydw varchar(20), KEY (Xzqh));
CREATE TABLE T_DoorFrame (Guid char(36) PRIMARY KEY, Lmjbm varchar(40), Lmjmc varchar(100), Zxzh decimal(10,3), Lxbm varchar(20), Wzlxbm varchar(40), Lxmc varchar(100), Xzdj varchar(10), Xzqh varchar(20), Gydw varchar(20), KEY (Xzqh));
CREATE TABLE T_Signage (Guid char(36) PRIMARY KEY, Bzbpbm varchar(40), Bzbpmc varchar(100), Zxzh decimal(10,3), Lxbm varchar(20), Wzlxbm varchar(40), Lxmc varchar(100), Xzdj varchar(10), Xzqh varchar(20), Gydw varchar(20), KEY (Xzqh));

-- 建制村（所属乡镇 Xzdm）、自然村（所属建制村 Jzcdm）、乡镇养护站
CREATE TABLE T_Village (Guid char(36) PRIMARY KEY, Jzcdm varchar(20), Jzcmc varchar(100), Xzdm varchar(20), Xzqh varchar(20), KEY (Xzqh));
CREATE TABLE T_NaturalVillage (Guid char(36) PRIMARY KEY, Zrcdm varchar(20), Zrcmc varchar(100), Jzcdm varchar(20), Xzqh varchar(20), KEY (Xzqh));
CREATE TABLE T_TownMaintenance (Guid char(36) PRIMARY KEY, Yhzbm varchar(20), Yhzmc varchar(100), Xzdm varchar(20), Xzqh varchar(20), KEY (Xzqh));

-- 路网视图：Zp 为该资产的照片地址（按序号，分号分隔）；桥梁另有评定等级 Pddj
CREATE OR REPLACE VIEW T_V_RoadAll AS
  SELECT r.*, r.Jsdj AS Ldjsdj, x.Xzqh3 AS Tbdw3, x.Xzqh3mc AS Tbdw3mc,
         (SELECT GROUP_CONCAT(p.Url ORDER BY p.Number SEPARATOR ';') FROM T_Photo p WHERE p.Lx = 'gl' AND p.Guid = r.Guid) AS Zp
  FROM T_Road r LEFT JOIN D_V_XZQH_PATH x ON x.Xzqh3 = r.Xzqh;
CREATE VIEW T_V_BridgeAll AS
  SELECT b.*, e.Pddj, (SELECT GROUP_CONCAT(p.Url ORDER BY p.Number SEPARATOR ';') FROM T_Photo p WHERE p.Lx = 'ql' AND p.Guid = b.Guid) AS Zp
  FROM T_Bridge b LEFT JOIN T_BridgeEvaluate e ON e.Guid = b.Guid;
CREATE VIEW T_V_CulvertAll AS
  SELECT c.*, (SELECT GROUP_CONCAT(p.Url ORDER BY p.Number SEPARATOR ';') FROM T_Photo p WHERE p.Lx = 'hd' AND p.Guid = c.Guid) AS Zp FROM T_Culvert c;
CREATE VIEW T_V_TunnelAll AS
  SELECT t.*, (SELECT GROUP_CONCAT(p.Url ORDER BY p.Number SEPARATOR ';') FROM T_Photo p WHERE p.Lx = 'sd' AND p.Guid = t.Guid) AS Zp FROM T_Tunnel t;
CREATE VIEW T_V_FerryAll AS
  SELECT f.*, (SELECT GROUP_CONCAT(p.Url ORDER BY p.Number SEPARATOR ';') FROM T_Photo p WHERE p.Lx = 'dk' AND p.Guid = f.Guid) AS Zp FROM T_Ferry f;
CREATE VIEW T_V_Crossing AS SELECT * FROM T_Crossing;
CREATE VIEW T_V_TollStation AS SELECT * FROM T_TollStation;
CREATE VIEW T_V_GasStation AS SELECT * FROM T_GasStation;
CREATE VIEW T_V_IntermodulationStation AS SELECT * FROM T_IntermodulationStation;
CREATE VIEW T_V_ConservationCenter AS SELECT * FROM T_ConservationCenter;
CREATE VIEW T_V_ServiceArea AS SELECT * FROM T_ServiceArea;
CREATE VIEW T_V_RoadRamp AS SELECT * FROM T_RoadRamp;
CREATE VIEW T_V_OverrunDetectionStation AS SELECT * FROM T_OverrunDetectionStation;
CREATE VIEW T_V_DoorFrame AS SELECT * FROM T_DoorFrame;
CREATE VIEW T_V_Signage AS SELECT * FROM T_Signage;

-- 规划项目：lx 所在路线（Lxbm），Gjlx 工管类型、Lb 立交类别（T_PlanProjectOption 的 OptionValue），Jhnd 计划年度，Lc 里程，Tz 投资（万元）
CREATE TABLE T_PlanProject (
  RID char(36) PRIMARY KEY, Xmmc varchar(200), lx varchar(20), Gjlx varchar(20), Lb varchar(20), Jhnd int, Lc decimal(10,3), Tz decimal(14,2)
);
CREATE TABLE T_PlanProjectOption (OptionType varchar(20), OptionValue varchar(20), OptionText varchar(100), PRIMARY KEY (OptionType, OptionValue));
INSERT INTO T_PlanProjectOption (OptionType, OptionValue, OptionText) VALUES
  ('Gjlx', '1', '新建'), ('Gjlx', '2', '改扩建'), ('Gjlx', '3', '大中修'), ('Gjlx', '4', '安全生命防护'),
  ('Lb', '1', '互通式立交'), ('Lb', '2', '分离式立交'), ('Lb', '3', '通道');

-- 项目地图标识：ProjectManageId 所属项目，X、Y 坐标
CREATE TABLE ProjectManageLocationEntity (
  LocationId char(36) PRIMARY KEY, ProjectManageId varchar(36), X decimal(12,6), Y decimal(12,6), KEY (ProjectManageId)
);

-- 消息（ReceiveUserId 接收人）与收藏位置（UserId 收藏人）
CREATE TABLE M_Base_Messages (
  MessageId char(36) PRIMARY KEY, SendUserId varchar(36), ReceiveUserId varchar(36), Content varchar(2000), CreateDate datetime, KEY (ReceiveUserId)
);
CREATE TABLE M_Base_Position (
  PositionId char(36) PRIMARY KEY, UserId varchar(36), PositionName varchar(100), X decimal(12,6), Y decimal(12,6), CreateDate datetime, KEY (UserId)
);
