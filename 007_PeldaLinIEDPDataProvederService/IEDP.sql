-- IEDP client database (SQLite), shipped with the client and run once by
-- DataProviderService.CreateDatabase when the configured database file does not exist.
-- Tables and columns are those the client code reads and writes; the invoice screens (017)
-- add theirs below, and their columns of IEDP_SYSTEM_CS and IEDP_FP_HDXX.

CREATE TABLE IEDP_SYSTEM (
    VersionNo VARCHAR(20),
    ProductVersionNo VARCHAR(20)
);

CREATE TABLE IEDP_SYSTEM_CS (
    QYXXTBSJ DATETIME
);

CREATE TABLE DbError (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    ErrType VARCHAR(20),
    ErrMessage TEXT,
    ErrTime DATETIME,
    SCBZ CHAR(1),
    ModuleNA VARCHAR(50)
);

-- 纳税人基础信息
CREATE TABLE IEDP_KJYWRJCXX (
    NSRDZDAH VARCHAR(20) PRIMARY KEY,
    NSRSBH VARCHAR(20),
    NSRMC VARCHAR(200),
    SCJYD_DZ VARCHAR(200),
    SCJYD_DH VARCHAR(50),
    FDDBR_MC VARCHAR(50),
    YZBM VARCHAR(10),
    MY VARCHAR(50),
    TYBZ VARCHAR(10),
    DJZCLX_DM_GS VARCHAR(10), DJZCLX_MC_GS VARCHAR(100),
    HYMX_DM_GS VARCHAR(10), HYMX_MC_GS VARCHAR(100),
    NSRZT_DM_GS VARCHAR(10), NSRZT_MC_GS VARCHAR(100),
    CWFZRXM_GS VARCHAR(50),
    NSR_SWJG_DM_GS VARCHAR(20), NSR_SWJG_MC_GS VARCHAR(100),
    XZQH_DM_GS VARCHAR(10), XZQH_MC_GS VARCHAR(100),
    GSKYRQ_GS VARCHAR(20), HZDJRQ_GS VARCHAR(20),
    ZGSWRY_DM_GS VARCHAR(20), ZGSWRY_MC_GS VARCHAR(50),
    YH_DM_GS VARCHAR(10), YH_MC_GS VARCHAR(100), YHZH_GS VARCHAR(50),
    QCBZ_GS VARCHAR(10),
    DJZCLX_DM_DS VARCHAR(10), DJZCLX_MC_DS VARCHAR(100),
    HYMX_DM_DS VARCHAR(10), HYMX_MC_DS VARCHAR(100),
    NSRZT_DM_DS VARCHAR(10), NSRZT_MC_DS VARCHAR(100),
    CWFZRXM_DS VARCHAR(50),
    NSR_SWJG_DM_DS VARCHAR(20), NSR_SWJG_MC_DS VARCHAR(100),
    XZQH_DM_DS VARCHAR(10), XZQH_MC_DS VARCHAR(100),
    GSKYRQ_DS VARCHAR(20), HZDJRQ_DS VARCHAR(20),
    ZGSWRY_DM_DS VARCHAR(20), ZGSWRY_MC_DS VARCHAR(50),
    YH_DM_DS VARCHAR(10), YH_MC_DS VARCHAR(100), YHZH_DS VARCHAR(50),
    QCBZ_DS VARCHAR(10),
    credit VARCHAR(10)
);

-- 开票点注册申领信息
CREATE TABLE IEDP_KJYWR_ZC (
    NSRSBH VARCHAR(20),
    NSRMC VARCHAR(200),
    RZFS VARCHAR(10),
    RZZS VARCHAR(200),
    SBMM VARCHAR(50),
    LXKJBZ CHAR(1)
);

-- 开票点注册结果
CREATE TABLE IEDP_ZC (
    NSRDZDAH VARCHAR(20),
    ZCM VARCHAR(50),
    KPDID VARCHAR(20),
    KPDMC VARCHAR(100),
    SJKPDID VARCHAR(20),
    SJKPDMC VARCHAR(100)
);

CREATE TABLE IEDP_KPAddress (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    NSRDZDAH VARCHAR(20),
    KPDID VARCHAR(20),
    KPDMC VARCHAR(100),
    SJKPDID VARCHAR(20),
    JBDM VARCHAR(10),
    QYBZ INT
);

-- 认证方式
CREATE TABLE IEDP_RZFS (
    RZDM VARCHAR(10) PRIMARY KEY,
    RZMC VARCHAR(50)
);

CREATE TABLE IEDP_Users (
    ID INTEGER PRIMARY KEY,
    UserName VARCHAR(50),
    Description VARCHAR(100),
    Password VARCHAR(100),
    salt VARCHAR(50),
    login CHAR(1),
    DHHM VARCHAR(50),
    SSKPDID VARCHAR(20),
    SSKPDMC VARCHAR(100)
);

CREATE TABLE IEDP_Roles (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    RoleName VARCHAR(50),
    Description VARCHAR(100)
);

CREATE TABLE IEDP_UserRole (
    UserID INTEGER,
    RoleID INTEGER,
    PRIMARY KEY (UserID, RoleID)
);

-- 菜单模块：一级模块 islastlevel=0，二级模块 islastlevel=1 挂在 parentcode 下
CREATE TABLE iedp_modules (
    modulecode VARCHAR(8) PRIMARY KEY,
    modulename VARCHAR(50),
    CataGuid VARCHAR(50),
    isdispinnavbar INT,
    shortcutformenuitem VARCHAR(50),
    parentcode VARCHAR(8),
    islastlevel INT,
    redenorder INT
);

CREATE TABLE iedp_rolemodule (
    RoleID INTEGER,
    modulecode VARCHAR(8),
    PRIMARY KEY (RoleID, modulecode)
);

CREATE TABLE IEDP_log (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    Ticket VARCHAR(50),
    type VARCHAR(50),
    OprDate DATETIME,
    Descript TEXT,
    NSRDZDAH VARCHAR(20)
);

-- 发票核定信息 (017 adds its columns)
CREATE TABLE IEDP_FP_HDXX (
    SFLXKJ CHAR(1)
);

-- Seed rows
INSERT INTO IEDP_SYSTEM (VersionNo, ProductVersionNo) VALUES ('100', '1.00');
INSERT INTO IEDP_SYSTEM_CS (QYXXTBSJ) VALUES (NULL);

INSERT INTO IEDP_Roles (ID, RoleName, Description) VALUES (10, '管理员', '开票点管理员');
INSERT INTO IEDP_Roles (ID, RoleName, Description) VALUES (20, '开票员', '开票员');

INSERT INTO IEDP_RZFS (RZDM, RZMC) VALUES ('0', '纳税人识别号认证');
INSERT INTO IEDP_RZFS (RZDM, RZMC) VALUES ('1', '受理企业密码认证');

INSERT INTO iedp_modules (modulecode, modulename, CataGuid, isdispinnavbar, shortcutformenuitem, parentcode, islastlevel, redenorder)
    VALUES ('01000000', '系统管理', '', 1, '系统管理(&S)', '', 0, 1);
INSERT INTO iedp_modules (modulecode, modulename, CataGuid, isdispinnavbar, shortcutformenuitem, parentcode, islastlevel, redenorder)
    VALUES ('01010000', '用户管理', '', 1, '用户管理(&U)', '01000000', 1, 1);
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (10, '01010000');

-- 工作台菜单：发票管理(017)、数据上传(017，外包导入标志 DRBZ=N 时不显示 04070000/04080000)
INSERT INTO iedp_modules (modulecode, modulename, CataGuid, isdispinnavbar, shortcutformenuitem, parentcode, islastlevel, redenorder)
    VALUES ('02000000', '发票管理', '', 1, '发票管理(&F)', '', 0, 2);
INSERT INTO iedp_modules (modulecode, modulename, CataGuid, isdispinnavbar, shortcutformenuitem, parentcode, islastlevel, redenorder)
    VALUES ('02010000', '发票开具', '', 1, '发票开具(&K)', '02000000', 1, 1);
INSERT INTO iedp_modules (modulecode, modulename, CataGuid, isdispinnavbar, shortcutformenuitem, parentcode, islastlevel, redenorder)
    VALUES ('02020000', '常用开票项目维护', '', 1, '常用开票项目维护(&M)', '02000000', 1, 2);
INSERT INTO iedp_modules (modulecode, modulename, CataGuid, isdispinnavbar, shortcutformenuitem, parentcode, islastlevel, redenorder)
    VALUES ('02030000', '发票验旧汇总', '', 1, '发票验旧汇总(&Y)', '02000000', 1, 3);
INSERT INTO iedp_modules (modulecode, modulename, CataGuid, isdispinnavbar, shortcutformenuitem, parentcode, islastlevel, redenorder)
    VALUES ('02050000', '网络发票验旧', '', 1, '网络发票验旧(&W)', '02000000', 1, 4);
INSERT INTO iedp_modules (modulecode, modulename, CataGuid, isdispinnavbar, shortcutformenuitem, parentcode, islastlevel, redenorder)
    VALUES ('02090000', '合同信息', '', 1, '合同信息(&H)', '02000000', 1, 5);
INSERT INTO iedp_modules (modulecode, modulename, CataGuid, isdispinnavbar, shortcutformenuitem, parentcode, islastlevel, redenorder)
    VALUES ('04000000', '数据上传', '', 1, '数据上传(&D)', '', 0, 3);
INSERT INTO iedp_modules (modulecode, modulename, CataGuid, isdispinnavbar, shortcutformenuitem, parentcode, islastlevel, redenorder)
    VALUES ('04070000', '发票信息导入', '', 1, '发票信息导入(&I)', '04000000', 1, 1);
INSERT INTO iedp_modules (modulecode, modulename, CataGuid, isdispinnavbar, shortcutformenuitem, parentcode, islastlevel, redenorder)
    VALUES ('04080000', '发票信息上传', '', 1, '发票信息上传(&U)', '04000000', 1, 2);
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (10, '02010000');
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (10, '02020000');
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (10, '02030000');
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (10, '02050000');
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (10, '02090000');
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (10, '04070000');
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (10, '04080000');
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (20, '02010000');
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (20, '02020000');
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (20, '02030000');
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (20, '02050000');
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (20, '02090000');
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (20, '04070000');
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (20, '04080000');
