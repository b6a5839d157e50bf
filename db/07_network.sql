-- 路网统计与资产表单
-- T_Road 加：Tjdw 统计单位（D_C_TJDW），Nd 年度
-- T_Bridge 加：Tjdw 统计单位；Kjfl 跨径分类（1 特大桥、2 大桥、3 中桥、4 小桥）；Synx 使用年限（1 永久、2 半永久、3 临时）
--   （评定等级在 T_BridgeEvaluate，见 db/10_map.sql）
-- 视图 QLEntity、SDEntity、HDEntity、DKEntity、LDEntity：资产表单（Form_id 即基础表 Guid），经视图增删改
-- D_C_SHX_*：各年报表单的树形项目代码表（pid 上级项目，px 顺序）
USE evlatro;

ALTER TABLE T_Road ADD COLUMN IF NOT EXISTS Tjdw varchar(20), ADD COLUMN IF NOT EXISTS Nd int;
ALTER TABLE T_Bridge ADD COLUMN IF NOT EXISTS Tjdw varchar(20), ADD COLUMN IF NOT EXISTS Kjfl varchar(10),
  ADD COLUMN IF NOT EXISTS Synx varchar(10);

INSERT IGNORE INTO D_C_LMLX (Lmlx, Lmlxmc, Pzlx, Pzlxmc) VALUES ('34', '砖铺', '3', '未铺装');

-- 同 db/05_trees.sql，含 T_Road 新加的列
CREATE OR REPLACE VIEW D_V_ALLLD AS
  SELECT r.*, CONCAT(r.Lxbm, ' ', IFNULL(r.Lxmc, '')) AS Bmmc, CONCAT(r.Lxbm, ' K', r.Qdzh, '-K', r.Zdzh) AS Mc,
         d.Lxxzdjmc AS Xzdjmc, j.Jsdjmc, l.Lmlxmc, l.Pzlx, l.Pzlxmc, x.*, g.*
  FROM T_Road r LEFT JOIN D_C_LXXZDJ d ON d.Lxxzdj = r.Xzdj LEFT JOIN D_C_JSDJ j ON j.Jsdj = r.Jsdj LEFT JOIN D_C_LMLX l ON l.Lmlx = r.Lmlx
       LEFT JOIN D_V_XZQH_PATH x ON x.Xzqh3 = r.Xzqh LEFT JOIN D_V_GYDW_PATH g ON g.Gydw5 = r.Gydw;

CREATE OR REPLACE VIEW QLEntity AS
  SELECT Guid AS Form_id, Qlbm, Qlmc, Zxzh, Lxbm, Wzlxbm, Lxmc, Xzdj, Xzqh, Gydw, Tjdw, Kjfl, Synx FROM T_Bridge;
CREATE OR REPLACE VIEW SDEntity AS SELECT Guid AS Form_id, Sdbm, Sdmc, Zxzh, Lxbm, Wzlxbm, Lxmc, Xzdj, Xzqh, Gydw FROM T_Tunnel;
CREATE OR REPLACE VIEW HDEntity AS SELECT Guid AS Form_id, Hdbm, Hdmc, Zxzh, Lxbm, Wzlxbm, Lxmc, Xzdj, Xzqh, Gydw FROM T_Culvert;
CREATE OR REPLACE VIEW DKEntity AS SELECT Guid AS Form_id, Dkbm, Dkmc, Zxzh, Lxbm, Wzlxbm, Lxmc, Xzdj, Xzqh, Gydw FROM T_Ferry;
CREATE OR REPLACE VIEW LDEntity AS
  SELECT Guid AS Form_id, Lxbm, Wzlxbm, Lxmc, Xzdj, Jsdj, Lmlx, Xzqh, Gydw, Tjdw, Nd, Qdzh, Zdzh, Lc FROM T_Road;

CREATE TABLE D_C_SHX_GS (id varchar(36) PRIMARY KEY, pid varchar(36), mc varchar(100), px int);
CREATE TABLE D_C_SHX_JJ LIKE D_C_SHX_GS;
CREATE TABLE D_C_SHX_LH LIKE D_C_SHX_GS;
CREATE TABLE D_C_SHX_NCGL LIKE D_C_SHX_GS;
CREATE TABLE D_C_SHX_PT LIKE D_C_SHX_GS;
CREATE TABLE D_C_SHX_PTGX LIKE D_C_SHX_GS;
CREATE TABLE D_C_SHX_Ptgsgxglfwssmx LIKE D_C_SHX_GS;
CREATE TABLE D_C_SHX_ZG LIKE D_C_SHX_GS;
