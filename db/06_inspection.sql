-- 道路巡查：巡查人员、巡查记录、案件、维护单位、地图代码表，以及视图 T_V_Inspection_Record、T_V_RoadAll
USE evlatro;

CREATE TABLE T_Inspection_Master (
  ID char(36) PRIMARY KEY, MasterID varchar(36), MasterName varchar(50), Telephone varchar(30), Company varchar(100), CompanyCode varchar(20),
  KEY (MasterID)
);

-- 维护单位：Dqbh 单位编号，Tbdw2 / Tbdw3 为其所属二级 / 三级填报单位
CREATE TABLE T_Bas_MaintainDepart (
  Dqbh varchar(20) PRIMARY KEY, Tbdw2 varchar(20), Tbdw3 varchar(20)
);

-- IsCheck：0 未审核 / 1 已审核（Leadership 为审核人）；GeomFromText 为上传的坐标文件内容
CREATE TABLE T_Inspection_Record (
  ID char(36) PRIMARY KEY, InspectionMasterID char(36), InspectionDate datetime, InspectionBegin datetime, InspectionEnd datetime,
  InspectionRoute varchar(200), InspectionMileage decimal(12,3), CaseNumber int, IsCheck int NOT NULL DEFAULT 0, Leadership varchar(50), GeomFromText longtext,
  KEY (InspectionMasterID), KEY (InspectionDate)
);

CREATE TABLE T_Inspection_Case (
  ID char(36) PRIMARY KEY, InspectionID char(36), InspectionMasterID char(36), UploadDate datetime, PictureUrls varchar(2000),
  KEY (InspectionID)
);

CREATE VIEW DB_View_Highways.T_V_Inspection_Record AS
  SELECT r.*, m.Company, m.MasterName, d.Tbdw2, d.Tbdw3
  FROM evlatro.T_Inspection_Record r LEFT JOIN evlatro.T_Inspection_Master m ON r.InspectionMasterID = m.ID
  LEFT JOIN evlatro.T_Bas_MaintainDepart d ON m.CompanyCode = d.Dqbh;

-- 地图代码表：Dmbs 代码标识（代码集），Dm 代码，Dmmc 名称
CREATE TABLE CodeEntity (
  Dmbs varchar(20), Dm varchar(20), Dmmc varchar(100), PRIMARY KEY (Dmbs, Dm)
);

INSERT INTO CodeEntity (Dmbs, Dm, Dmmc) VALUES
  ('101', '1', '国道'), ('101', '2', '省道'), ('101', '3', '县道'), ('101', '4', '乡道'), ('101', '5', '村道'),
  ('102', '1', '高速公路'), ('102', '2', '一级公路'), ('102', '3', '二级公路'), ('102', '4', '三级公路'), ('102', '5', '四级公路'), ('102', '10', '等外公路');

-- 全部路段（db/05_trees.sql 的路段基础表 T_Road）：Ldjsdj 路段技术等级，Tbdw3 / Tbdw3mc 为所在区县及其名称
CREATE VIEW T_V_RoadAll AS
  SELECT r.*, r.Jsdj AS Ldjsdj, x.Xzqh3 AS Tbdw3, x.Xzqh3mc AS Tbdw3mc
  FROM T_Road r LEFT JOIN D_V_XZQH_PATH x ON x.Xzqh3 = r.Xzqh;
