-- 路网与路线/设施树。每类资产一张基础表，各区共用；其他脚本在这些表上加列、加视图。
-- 基础表：
--   T_Road     路段：Guid；路线编码 Lxbm，完整路线编码 Wzlxbm（区分同号路线，路线节点以它为键），路线名称 Lxmc；
--              行政等级 Xzdj（D_C_LXXZDJ，即 Lxbm 首字母 G/S/X/Y/Z/C），技术等级 Jsdj（D_C_JSDJ），路面类型 Lmlx（D_C_LMLX）；
--              所在区县 Xzqh（D_C_XZQH 第 3 级），管养单位 Gydw（D_C_GYDW 第 5 级）；起止桩号 Qdzh、Zdzh，里程 Lc（公里）
--   T_Bridge   桥梁：Guid，桥梁编码 Qlbm，桥梁名称 Qlmc，中心桩号 Zxzh；所在路线 Lxbm、Wzlxbm、Lxmc、Xzdj；Xzqh，Gydw
--   T_Culvert  涵洞：同桥梁，Hdbm、Hdmc
--   T_Tunnel   隧道：同桥梁，Sdbm、Sdmc
--   T_Ferry    渡口：同桥梁，Dkbm、Dkmc
--   T_Town     乡镇：Guid，乡镇代码 Xzdm，乡镇名称 Xzmc，所在区县 Xzqh
-- 代码表：D_C_XZQH（schema.sql；Jb 1 省、2 市、3 区县），D_C_GYDW 管养单位（Jb 1..5，Sjgydw 上级），D_C_LXXZDJ 行政等级，
--   D_C_JSDJ 技术等级，D_C_LMLX 路面类型（含铺装类型 Pzlx），D_C_TJDW 统计单位，D_C_XZCSSDX、D_C_XZBSYTGLYY、D_C_TDXZ、D_C_XZTDWZ、D_C_TDFX
-- 视图：D_V_XZQH_PATH（区县及其市、省 Xzqh1..3）、D_V_GYDW_PATH（5 级单位及其各级上级 Gydw1..5），
--   D_V_ALLLD 路段（含上述层级、各代码名称、Bmmc 路线编码名称、Mc 路段名称），D_V_QL/D_V_HD/D_V_SD/D_V_DK/D_V_XZ，
--   D_V_SS 四类设施合一（Ssbs 设施标识 QL/HD/SD/DK，Mc 设施名称，层级同 D_V_ALLLD）
USE evlatro;

CREATE TABLE D_C_GYDW (Gydw varchar(20) PRIMARY KEY, Gydwmc varchar(100), Jb int, Sjgydw varchar(20));
CREATE TABLE D_C_LXXZDJ (Lxxzdj varchar(10) PRIMARY KEY, Lxxzdjmc varchar(50));
CREATE TABLE D_C_JSDJ (Jsdj varchar(10) PRIMARY KEY, Jsdjmc varchar(50));
CREATE TABLE D_C_LMLX (Lmlx varchar(10) PRIMARY KEY, Lmlxmc varchar(50), Pzlx varchar(10), Pzlxmc varchar(50));
CREATE TABLE D_C_TJDW (Tjdw varchar(20) PRIMARY KEY, Tjdwmc varchar(100), Jb int, Sjtjdw varchar(20));
CREATE TABLE D_C_XZCSSDX (Xzcssdx varchar(20) PRIMARY KEY, Xzcssdxmc varchar(100));
CREATE TABLE D_C_XZBSYTGLYY (Xzbsytglyy varchar(20) PRIMARY KEY, Xzbsytglyymc varchar(100));
CREATE TABLE D_C_TDXZ (Tdxz varchar(20) PRIMARY KEY, Tdxzmc varchar(100));
CREATE TABLE D_C_XZTDWZ (Xztdwz varchar(20) PRIMARY KEY, Xztdwzmc varchar(100));
CREATE TABLE D_C_TDFX (Tdfx varchar(20) PRIMARY KEY, Tdfxmc varchar(100));

CREATE TABLE T_Road (
  Guid char(36) PRIMARY KEY, Lxbm varchar(20) NOT NULL, Wzlxbm varchar(40) NOT NULL, Lxmc varchar(100), Xzdj varchar(10), Jsdj varchar(10),
  Lmlx varchar(10), Xzqh varchar(20), Gydw varchar(20), Qdzh decimal(10,3), Zdzh decimal(10,3), Lc decimal(10,3),
  KEY (Wzlxbm), KEY (Xzqh), KEY (Gydw)
);
CREATE TABLE T_Bridge (
  Guid char(36) PRIMARY KEY, Qlbm varchar(40), Qlmc varchar(100), Zxzh decimal(10,3), Lxbm varchar(20), Wzlxbm varchar(40), Lxmc varchar(100),
  Xzdj varchar(10), Xzqh varchar(20), Gydw varchar(20), KEY (Wzlxbm)
);
CREATE TABLE T_Culvert (
  Guid char(36) PRIMARY KEY, Hdbm varchar(40), Hdmc varchar(100), Zxzh decimal(10,3), Lxbm varchar(20), Wzlxbm varchar(40), Lxmc varchar(100),
  Xzdj varchar(10), Xzqh varchar(20), Gydw varchar(20), KEY (Wzlxbm)
);
CREATE TABLE T_Tunnel (
  Guid char(36) PRIMARY KEY, Sdbm varchar(40), Sdmc varchar(100), Zxzh decimal(10,3), Lxbm varchar(20), Wzlxbm varchar(40), Lxmc varchar(100),
  Xzdj varchar(10), Xzqh varchar(20), Gydw varchar(20), KEY (Wzlxbm)
);
CREATE TABLE T_Ferry (
  Guid char(36) PRIMARY KEY, Dkbm varchar(40), Dkmc varchar(100), Zxzh decimal(10,3), Lxbm varchar(20), Wzlxbm varchar(40), Lxmc varchar(100),
  Xzdj varchar(10), Xzqh varchar(20), Gydw varchar(20), KEY (Wzlxbm)
);
CREATE TABLE T_Town (Guid char(36) PRIMARY KEY, Xzdm varchar(20), Xzmc varchar(100), Xzqh varchar(20), KEY (Xzdm));

CREATE VIEW D_V_XZQH_PATH AS
  SELECT x3.Xzqh AS Xzqh3, x3.Xzqhmc AS Xzqh3mc, x2.Xzqh AS Xzqh2, x2.Xzqhmc AS Xzqh2mc, x1.Xzqh AS Xzqh1, x1.Xzqhmc AS Xzqh1mc
  FROM D_C_XZQH x3 JOIN D_C_XZQH x2 ON x2.Xzqh = x3.Sjxzqh JOIN D_C_XZQH x1 ON x1.Xzqh = x2.Sjxzqh WHERE x3.Jb = 3;

CREATE VIEW D_V_GYDW_PATH AS
  SELECT g5.Gydw AS Gydw5, g5.Gydwmc AS Gydw5mc, g4.Gydw AS Gydw4, g4.Gydwmc AS Gydw4mc, g3.Gydw AS Gydw3, g3.Gydwmc AS Gydw3mc,
         g2.Gydw AS Gydw2, g2.Gydwmc AS Gydw2mc, g1.Gydw AS Gydw1, g1.Gydwmc AS Gydw1mc
  FROM D_C_GYDW g5 JOIN D_C_GYDW g4 ON g4.Gydw = g5.Sjgydw JOIN D_C_GYDW g3 ON g3.Gydw = g4.Sjgydw
       JOIN D_C_GYDW g2 ON g2.Gydw = g3.Sjgydw JOIN D_C_GYDW g1 ON g1.Gydw = g2.Sjgydw WHERE g5.Jb = 5;

CREATE VIEW D_V_ALLLD AS
  SELECT r.*, CONCAT(r.Lxbm, ' ', IFNULL(r.Lxmc, '')) AS Bmmc, CONCAT(r.Lxbm, ' K', r.Qdzh, '-K', r.Zdzh) AS Mc,
         d.Lxxzdjmc AS Xzdjmc, j.Jsdjmc, l.Lmlxmc, l.Pzlx, l.Pzlxmc, x.*, g.*
  FROM T_Road r LEFT JOIN D_C_LXXZDJ d ON d.Lxxzdj = r.Xzdj LEFT JOIN D_C_JSDJ j ON j.Jsdj = r.Jsdj LEFT JOIN D_C_LMLX l ON l.Lmlx = r.Lmlx
       LEFT JOIN D_V_XZQH_PATH x ON x.Xzqh3 = r.Xzqh LEFT JOIN D_V_GYDW_PATH g ON g.Gydw5 = r.Gydw;

CREATE VIEW D_V_QL AS SELECT * FROM T_Bridge;
CREATE VIEW D_V_HD AS SELECT * FROM T_Culvert;
CREATE VIEW D_V_SD AS SELECT * FROM T_Tunnel;
CREATE VIEW D_V_DK AS SELECT * FROM T_Ferry;
CREATE VIEW D_V_XZ AS SELECT * FROM T_Town;

CREATE VIEW D_V_SS AS
  SELECT s.*, CONCAT(s.Lxbm, ' ', IFNULL(s.Lxmc, '')) AS Bmmc, d.Lxxzdjmc AS Xzdjmc, x.*, g.*
  FROM (SELECT 'QL' AS Ssbs, '桥梁' AS Ssbsmc, Guid, Qlmc AS Mc, Lxbm, Wzlxbm, Lxmc, Xzdj, Xzqh, Gydw FROM T_Bridge
        UNION ALL SELECT 'HD', '涵洞', Guid, Hdmc, Lxbm, Wzlxbm, Lxmc, Xzdj, Xzqh, Gydw FROM T_Culvert
        UNION ALL SELECT 'SD', '隧道', Guid, Sdmc, Lxbm, Wzlxbm, Lxmc, Xzdj, Xzqh, Gydw FROM T_Tunnel
        UNION ALL SELECT 'DK', '渡口', Guid, Dkmc, Lxbm, Wzlxbm, Lxmc, Xzdj, Xzqh, Gydw FROM T_Ferry) s
  LEFT JOIN D_C_LXXZDJ d ON d.Lxxzdj = s.Xzdj LEFT JOIN D_V_XZQH_PATH x ON x.Xzqh3 = s.Xzqh LEFT JOIN D_V_GYDW_PATH g ON g.Gydw5 = s.Gydw;

INSERT INTO D_C_XZQH (Xzqh, Xzqhmc, Jb, Sjxzqh, Sjxzqhmc) VALUES
  ('230100', '哈尔滨市', 2, '230000', '黑龙江省'), ('230200', '齐齐哈尔市', 2, '230000', '黑龙江省'),
  ('230102', '道里区', 3, '230100', '哈尔滨市'), ('230103', '南岗区', 3, '230100', '哈尔滨市'), ('230202', '龙沙区', 3, '230200', '齐齐哈尔市');
INSERT INTO D_C_LXXZDJ (Lxxzdj, Lxxzdjmc) VALUES ('G', '国道'), ('S', '省道'), ('X', '县道'), ('Y', '乡道'), ('Z', '专用公路'), ('C', '村道');
INSERT INTO D_C_JSDJ (Jsdj, Jsdjmc) VALUES ('10', '高速公路'), ('21', '一级公路'), ('22', '二级公路'), ('23', '三级公路'), ('24', '四级公路'), ('30', '等外公路');
INSERT INTO D_C_LMLX (Lmlx, Lmlxmc, Pzlx, Pzlxmc) VALUES
  ('11', '沥青混凝土', '1', '有铺装'), ('12', '水泥混凝土', '1', '有铺装'), ('21', '简易铺装', '2', '简易铺装'),
  ('31', '砂石', '3', '未铺装'), ('32', '石质', '3', '未铺装'), ('33', '无路面', '3', '未铺装');
