-- 初始数据：管理员 admin / 123456（密码存储为 MD5(DES(MD5(密码)))）
USE evlatro;

INSERT INTO D_C_XZQH (Xzqh, Xzqhmc, Jb, Sjxzqh, Sjxzqhmc) VALUES ('230000', '黑龙江省', 1, NULL, NULL);

INSERT INTO M_T_Rule_Master (MasterId, LoginName, PassWord, MasterName, Telephone, Dept, MacAdd, WhetherToEnable, Dqbh)
VALUES ('a0000000-0000-4000-8000-000000000001', 'admin', '08f4f4cb5b7c49d66bed31e8fc68fd3b', '系统管理员', '13800000000', '省公路局', NULL, 1, '230000');

INSERT INTO Base_DatabaseLink (DatabaseLinkId, DbConnection) VALUES ('3', 'EvlaTroDb'), ('8', 'EvlaTroDb');

INSERT INTO ModuleEntity (ModuleId, FullName, Icon, SortCode) VALUES
  ('b0000000-0000-4000-8000-000000000001', '人工台帐', 'fa fa-user', 1),
  ('b0000000-0000-4000-8000-000000000002', '机械台班', 'fa fa-truck', 2),
  ('b0000000-0000-4000-8000-000000000003', '设备管理', 'fa fa-cogs', 3),
  ('b0000000-0000-4000-8000-000000000004', '系统管理', 'fa fa-desktop', 4);

INSERT INTO ModuleButtonEntity (ModuleButtonId, ModuleId, FullName, SortCode) VALUES
  ('c0000000-0000-4000-8000-000000000001', 'b0000000-0000-4000-8000-000000000001', '新增', 1),
  ('c0000000-0000-4000-8000-000000000002', 'b0000000-0000-4000-8000-000000000001', '上报', 2),
  ('c0000000-0000-4000-8000-000000000003', 'b0000000-0000-4000-8000-000000000002', '新增', 1),
  ('c0000000-0000-4000-8000-000000000004', 'b0000000-0000-4000-8000-000000000003', '上报', 1);

-- admin 拥有全部模块，按钮中不含“设备管理-上报”
INSERT INTO Base_Authorize (AuthorizeId, ObjectId, ItemType, ItemId)
SELECT UUID(), 'a0000000-0000-4000-8000-000000000001', 1, ModuleId FROM ModuleEntity;
INSERT INTO Base_Authorize (AuthorizeId, ObjectId, ItemType, ItemId)
SELECT UUID(), 'a0000000-0000-4000-8000-000000000001', 2, ModuleButtonId FROM ModuleButtonEntity
WHERE ModuleButtonId <> 'c0000000-0000-4000-8000-000000000004';
