-- 年报表单：各表单的报表行（dqbh 为填报单位）与项目类别代码表
USE evlatro;

CREATE TABLE D_M_GLMDJTDQK (
  id char(36) PRIMARY KEY, dqbh varchar(20), dwnd int, gllc decimal(14,3), mj decimal(14,2), xzs int, tdxzs int, KEY (dqbh)
);
CREATE TABLE D_M_GLYJWZJJY (
  id char(36) PRIMARY KEY, dqbh varchar(20), dwnd int, lbid varchar(36), sl decimal(14,2), KEY (dqbh)
);
CREATE TABLE D_M_GLLHQK (
  id char(36) PRIMARY KEY, dqbh varchar(20), dwnd int, lbid varchar(36), sl decimal(14,2), KEY (dqbh)
);
CREATE TABLE D_M_GSGLYHGC (
  id char(36) PRIMARY KEY, dqbh varchar(20), bssj datetime, objid varchar(36), xmjbid varchar(36), bdqy varchar(100),
  dyxfx varchar(100), dyxfx_mc varchar(100), dyxfx_fz varchar(50), DYXFX_ZB varchar(100), SYJZLBH varchar(50),
  DCMBGM varchar(50), DCMRWJ varchar(50), DYXFX_ZT varchar(50), KEY (dqbh)
);
CREATE TABLE D_M_GYJGZG (
  id char(36) PRIMARY KEY, dqbh varchar(20), pjqx int, objid varchar(36), c1 varchar(100), c6 varchar(50), c7 varchar(50),
  c8 varchar(50), c9 varchar(200), TYLB varchar(10), KEY (dqbh)
);
CREATE TABLE D_M_PTGLJSZK (
  id char(36) PRIMARY KEY, dqbh varchar(20), bssj datetime, sjbjfdwid varchar(36), pjqx int, xmflid varchar(36),
  xmjbid varchar(36), kkmc varchar(200), jsqfzhd varchar(100), KEY (dqbh)
);
CREATE TABLE D_M_PTGLYHGC (
  id char(36) PRIMARY KEY, dqbh varchar(20), gsmc varchar(200), gsid varchar(36), pjqx int, xmjbid varchar(36), KEY (dqbh)
);
CREATE TABLE D_M_PTGSGXGLFWSSMX (
  id char(36) PRIMARY KEY, dqbh varchar(20), objid varchar(36), ndz int, dz int, sj datetime, FWSSMC varchar(200),
  blmj decimal(14,2), sjckdl decimal(14,2), zkr varchar(50), bz varchar(500), KEY (dqbh), KEY (objid)
);
CREATE TABLE D_M_PTGXYHGC (
  id char(36) PRIMARY KEY, dqbh varchar(20), bssj datetime, objid varchar(36), xmjbid varchar(36), pjqx int, bdqy varchar(100),
  HDFXM varchar(100), jlbd varchar(50), dqz varchar(50), sqz varchar(50), btbqk varchar(50), khczs varchar(50), gjdjz varchar(50),
  DCQS varchar(10), slpsz varchar(50), slqdz varchar(50), rzpzz varchar(50), xyfxdj varchar(50), xyfxfz varchar(50), DYXFX varchar(100),
  KEY (dqbh)
);
CREATE TABLE D_M_ZHSSHJTQK (
  id char(36) PRIMARY KEY, dqbh varchar(20), dwnd int, xmjbid varchar(36), wdbh varchar(36), zbmc varchar(100), dw varchar(20),
  sjz decimal(16,2), ssbqk varchar(100), KEY (dqbh)
);

CREATE TABLE D_C_YHJJLB (id varchar(36) PRIMARY KEY, mc varchar(100), px int);
CREATE TABLE D_C_LHLB (id varchar(36) PRIMARY KEY, mc varchar(100), px int);
CREATE TABLE D_C_PTGLJSZKLB (id varchar(36) PRIMARY KEY, mc varchar(100), px int);
CREATE TABLE D_C_PTGLYHGCLB (id varchar(36) PRIMARY KEY, mc varchar(100), px int);
CREATE TABLE D_C_ZHSSHQTQKLB (id varchar(36) PRIMARY KEY, zbmc varchar(100), dw varchar(20), px int);

INSERT INTO D_C_YHJJLB (id, mc, px) VALUES ('yhjj01', '装载机', 1), ('yhjj02', '平地机', 2), ('yhjj03', '除雪车', 3);
INSERT INTO D_C_LHLB (id, mc, px) VALUES ('lh01', '乔木', 1), ('lh02', '灌木', 2), ('lh03', '草坪', 3);
INSERT INTO D_C_PTGLJSZKLB (id, mc, px) VALUES ('jszk01', '优', 1), ('jszk02', '良', 2), ('jszk03', '中', 3), ('jszk04', '次', 4), ('jszk05', '差', 5);
INSERT INTO D_C_PTGLYHGCLB (id, mc, px) VALUES ('yhgc01', '大修', 1), ('yhgc02', '中修', 2), ('yhgc03', '预防性养护', 3);
INSERT INTO D_C_ZHSSHQTQKLB (id, zbmc, dw, px) VALUES ('zhss01', '公路受损里程', '公里', 1), ('zhss02', '桥梁受损', '座', 2), ('zhss03', '直接经济损失', '万元', 3);
