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
INSERT INTO iedp_modules (modulecode, modulename, CataGuid, isdispinnavbar, shortcutformenuitem, parentcode, islastlevel, redenorder)
    VALUES ('01020000', '操作日志', '', 1, '操作日志(&L)', '01000000', 1, 2);
INSERT INTO iedp_modules (modulecode, modulename, CataGuid, isdispinnavbar, shortcutformenuitem, parentcode, islastlevel, redenorder)
    VALUES ('01030000', '数据备份与恢复', '', 1, '数据备份与恢复(&B)', '01000000', 1, 3);
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (10, '01020000');
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (10, '01030000');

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

-- ============================================================================================
-- 017 发票管理：开具、冲红、补打、库存、离线上传所用的表，及一个纳税人(11010100000001，其开票点
-- 11010100000001001，见 stubs/TaxServer/taxpayers.xml)的发票种类、核定、模板与库存
-- ============================================================================================

ALTER TABLE IEDP_SYSTEM_CS ADD COLUMN HDTBSJ DATETIME;
ALTER TABLE IEDP_SYSTEM_CS ADD COLUMN JXTBSJ DATETIME;
ALTER TABLE IEDP_SYSTEM_CS ADD COLUMN MBTBSJ DATETIME;
ALTER TABLE IEDP_SYSTEM_CS ADD COLUMN GGXXTBSJ DATETIME;
ALTER TABLE IEDP_SYSTEM_CS ADD COLUMN TZTBSJ DATETIME;

-- 核定信息(WP03)
ALTER TABLE IEDP_FP_HDXX ADD COLUMN NSRDZDAH VARCHAR(20);
ALTER TABLE IEDP_FP_HDXX ADD COLUMN LXKJZDFS INT;
ALTER TABLE IEDP_FP_HDXX ADD COLUMN LXKJDYZGJE DECIMAL(18,2);
ALTER TABLE IEDP_FP_HDXX ADD COLUMN SCSX_DM VARCHAR(10);
ALTER TABLE IEDP_FP_HDXX ADD COLUMN SFESCDW CHAR(1);
ALTER TABLE IEDP_FP_HDXX ADD COLUMN ESCSFLX VARCHAR(10);
ALTER TABLE IEDP_FP_HDXX ADD COLUMN SWJGLX VARCHAR(2);
ALTER TABLE IEDP_FP_HDXX ADD COLUMN SFSYZKPRJ CHAR(1);
ALTER TABLE IEDP_FP_HDXX ADD COLUMN SCTS INT;
ALTER TABLE IEDP_FP_HDXX ADD COLUMN MYKPXE DECIMAL(18,2);
ALTER TABLE IEDP_FP_HDXX ADD COLUMN HZMYKPXE DECIMAL(18,2);

-- 发票种类及单张限额
CREATE TABLE IEDP_FP_ZL (
    NSRDZDAH VARCHAR(20),
    SWJGLX VARCHAR(2),
    FPZL_DM VARCHAR(20),
    FPZL_MC VARCHAR(100),
    DFFPKPXE DECIMAL(18,2),
    SCBZ CHAR(1),
    PRIMARY KEY (NSRDZDAH, SWJGLX, FPZL_DM)
);

-- 行业分类
CREATE TABLE IEDP_DM_HY (
    HYFL_DM VARCHAR(20),
    HYFL_MC VARCHAR(100),
    SWJGLX VARCHAR(2)
);

-- 开具信息
CREATE TABLE IEDP_FP_KJXX (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    KPID VARCHAR(40) NOT NULL UNIQUE,
    NSRDZDAH VARCHAR(20),
    UserID INT,
    KPDID VARCHAR(20),
    FPZL_DM VARCHAR(20),
    FP_DM VARCHAR(20),
    FPHM VARCHAR(20),
    HYFL_DM VARCHAR(20),
    SPF_SBH VARCHAR(50),
    SPF_MC VARCHAR(200),
    KPF_MC VARCHAR(200),
    HJJE DECIMAL(18,2),
    KPRQ DATETIME,
    KJZT_DM VARCHAR(2),
    DYZT BIT,
    SCZT BIT,
    SFSCJZQD BIT,
    BUSCBZ BIT,
    LRRQ DATETIME,
    XGRQ DATETIME,
    KPR VARCHAR(50),
    SWJGLX VARCHAR(2),
    EWM TEXT,
    CXH VARCHAR(20),
    HZBH VARCHAR(20),
    DZJZLSH VARCHAR(20)
);

-- 开具信息扩展：KJXX 为开具内容(GZip+Base64)
CREATE TABLE IEDP_FP_KJXX_KZ (
    KPID VARCHAR(40) PRIMARY KEY,
    LRRQ DATETIME,
    XGRQ DATETIME,
    KPR VARCHAR(50),
    KPRQ DATETIME,
    SE DECIMAL(18,2),
    SFZFFP BIT DEFAULT 0,
    SFMSFP BIT DEFAULT 0,
    SFHZFP BIT DEFAULT 0,
    ZFSCBZ BIT DEFAULT 0,
    LRBZ BIT,
    ZFYY VARCHAR(200),
    BZ VARCHAR(500),
    KJXX TEXT,
    DYLZ_FPDM VARCHAR(20),
    DYLZ_FPHM VARCHAR(20),
    KJHZYY VARCHAR(500)
);

CREATE TABLE IEDP_FP_KJXX_XM (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    KPID VARCHAR(40),
    XM VARCHAR(200),
    JE DECIMAL(18,2),
    UserID INT
);

CREATE TABLE IEDP_FP_KJXX_MB (
    KPID VARCHAR(40) PRIMARY KEY,
    MB_ID INT
);

-- 发票库存(号段)；CFBZ='Y' 为设置的当期开具号段
CREATE TABLE IEDP_FP_KC (
    NSRDZDAH VARCHAR(20),
    KPDID VARCHAR(20),
    SWJGLX VARCHAR(2),
    FPZL_DM VARCHAR(20),
    FP_DM VARCHAR(20),
    FPQH VARCHAR(20),
    FPZH VARCHAR(20),
    FS INT,
    FP_KCZT_DM VARCHAR(10),
    CFBZ CHAR(1),
    PRIMARY KEY (NSRDZDAH, KPDID, FPZL_DM, FP_DM, FPQH)
);

CREATE TABLE IEDP_FP_KC_LS (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    NSRDZDAH VARCHAR(20),
    KPDID VARCHAR(20),
    TOS VARCHAR(20),
    FPZL_DM VARCHAR(20),
    FP_DM VARCHAR(20),
    FPQH VARCHAR(20),
    FPZH VARCHAR(20),
    FS INT,
    State VARCHAR(10),
    FPRQ DATETIME
);

-- 缴销、空白作废号段
CREATE TABLE IEDP_FP_HXKC (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    NSRDZDAH VARCHAR(20),
    KPDID VARCHAR(20),
    SWJGLX VARCHAR(2),
    FPZL_DM VARCHAR(20),
    FP_DM VARCHAR(20),
    FPQH VARCHAR(20),
    FPZH VARCHAR(20),
    FS INT,
    RKRQ DATETIME,
    HXYY_DM VARCHAR(10),
    SCZT BIT DEFAULT 0,
    HZBH VARCHAR(20)
);

CREATE TABLE IEDP_HXYY (
    HXYY_DM VARCHAR(10) PRIMARY KEY,
    HXYY_MC VARCHAR(100),
    XYBZ CHAR(1),
    YXBZ CHAR(1)
);

-- 补打记录(WP28)
CREATE TABLE IEDP_FP_BDXX (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    SWJGLX VARCHAR(2),
    FP_DM VARCHAR(20),
    FPHM VARCHAR(20),
    QD_DM VARCHAR(10),
    DZBSM VARCHAR(100),
    DBR VARCHAR(50),
    BDRQ DATETIME,
    SCZT BIT
);

CREATE TABLE IEDP_FP_YCXX (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    FP_DM VARCHAR(20),
    FPQH VARCHAR(20),
    FPZH VARCHAR(20),
    YCTS VARCHAR(200),
    YCLX VARCHAR(10)
);

CREATE TABLE IEDP_FP_LIST (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    NSRDZDAH VARCHAR(20),
    KPDID VARCHAR(20),
    FPZL_DM VARCHAR(20),
    FP_DM VARCHAR(20),
    FPHM VARCHAR(20)
);

-- 常用受票方、备注、常用开票项目、冲红原因
CREATE TABLE IEDP_FP_CYKHXXSZ (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    NSRDZDAH VARCHAR(20),
    KHXX_Number VARCHAR(50),
    KHXX_MC VARCHAR(200),
    DZ VARCHAR(200),
    YXBZ BIT
);

CREATE TABLE IEDP_FP_BZWH (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    NSRDZDAH VARCHAR(20),
    BZXX VARCHAR(200),
    YXBZ BIT,
    MRDC BIT
);

CREATE TABLE IEDP_FP_CYKPXMSZ (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    NSRDZDAH VARCHAR(20),
    HYFL_DM VARCHAR(20),
    KPXM VARCHAR(200),
    JLDW VARCHAR(20),
    GG VARCHAR(50),
    DJ DECIMAL(18,4),
    YXBZ BIT
);

CREATE TABLE IEDP_FP_YYWH (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    NSRDZDAH VARCHAR(20),
    YYXX VARCHAR(200),
    YXBZ BIT
);

-- 合同
CREATE TABLE IEDP_FP_HTWH (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    XH VARCHAR(20),
    NSRDZDAH VARCHAR(20),
    HYFL_DM VARCHAR(20),
    HTBH VARCHAR(50),
    HTSM VARCHAR(500),
    FKDWSBH VARCHAR(50),
    FKDWMC VARCHAR(200),
    QYSJ DATETIME,
    HTJE DECIMAL(18,2),
    LYSJ VARCHAR(10),
    ZFBZ BIT,
    SCBZ BIT,
    BZ VARCHAR(500)
);

-- 验旧汇总
CREATE TABLE IEDP_FP_YJHZXX (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    NSRDZDAH VARCHAR(20),
    KPDID VARCHAR(20),
    HZBH VARCHAR(20),
    FP_DM VARCHAR(20),
    FPQH VARCHAR(20),
    FPZH VARCHAR(20),
    KPRQ_Q DATETIME,
    KPRQ_Z DATETIME,
    ZCKJ_FS INT, ZCKJ_JE DECIMAL(18,2), ZCKJ_SE DECIMAL(18,2), ZCKJ_HM TEXT,
    TKZF_FS INT, TKZF_JE DECIMAL(18,2), TKZF_SE DECIMAL(18,2), TKZF_HM TEXT,
    HZFP_FS INT, HZFP_JE DECIMAL(18,2), HZFP_SE DECIMAL(18,2), HZFP_HM TEXT,
    JJFP_FS INT, JJFP_JE DECIMAL(18,2), JJFP_SE DECIMAL(18,2), JJFP_HM TEXT,
    HJ_FS INT, HJ_JE DECIMAL(18,2), HJ_SE DECIMAL(18,2),
    SWJGLX VARCHAR(2),
    CDDLX VARCHAR(10),
    ZTDM VARCHAR(10),
    SZBZ CHAR(1),
    SCBZ BIT DEFAULT 0,
    LRRQ DATETIME
);

CREATE TABLE IEDP_FP_YJHZFPMX (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    NSRDZDAH VARCHAR(20),
    HZBH VARCHAR(20),
    FP_DM VARCHAR(20),
    KJLX VARCHAR(10),
    FPQH VARCHAR(20),
    FPZH VARCHAR(20),
    FS INT,
    JE DECIMAL(18,2)
);

-- 票证模板：IEDP_MB_WH 模板维护，IEDP_FP_MB_Client 客户端模板(MB_ALL 为票面 XML)，
-- IEDP_FP_MB_DZ 发票种类、行业与模板的对应
CREATE TABLE IEDP_MB_WH (
    ID INTEGER PRIMARY KEY,
    NSRDZDAH VARCHAR(20),
    MB_DM VARCHAR(20),
    MB_MC VARCHAR(100),
    BBH VARCHAR(10),
    SS_SWJG_DM VARCHAR(20),
    MBXX TEXT,
    YXQ_Q VARCHAR(20),
    YXQ_Z VARCHAR(20),
    SWJGLX VARCHAR(2)
);

CREATE TABLE IEDP_FP_MB_Client (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    WH_ID INT,
    PM_ZDY TEXT,
    GRID_ZDY TEXT,
    MB_ALL TEXT,
    FORMULA TEXT,
    PRINT_MB TEXT,
    C_BBH VARCHAR(10)
);

CREATE TABLE IEDP_FP_MB_DZ (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    NSRDZDAH VARCHAR(20),
    MB_DM VARCHAR(20),
    FPZL_DM VARCHAR(20),
    HYFL_DM VARCHAR(20),
    SWJG_DM VARCHAR(20),
    SWJGLX VARCHAR(2)
);

-- 票面数据元(CONTROL：输入控件类别；DOMAIN：NUMBER(..)/VARCHAR(n) 取值约束)
CREATE TABLE IEDP_DM_FPMB_DE (
    DE_DM VARCHAR(50) PRIMARY KEY,
    DE_MC VARCHAR(100),
    CONTROL VARCHAR(20),
    DOMAIN VARCHAR(50)
);

CREATE TABLE IEDP_DM_FPMB_DE4CELL (
    DE_DM VARCHAR(50) PRIMARY KEY,
    DE_MC VARCHAR(100),
    CONTROL VARCHAR(20),
    DOMAIN VARCHAR(50)
);

CREATE TABLE IEDP_DM_MB_IMAGE (
    IMAGE_DM VARCHAR(20) PRIMARY KEY,
    DATA BLOB
);

-- 打印位置与打印选项(id=1)
CREATE TABLE iedp_fp_location (
    id INTEGER PRIMARY KEY,
    x INT,
    y INT,
    FKCMCLXSZ VARCHAR(10),
    DYQR VARCHAR(1),
    DYJXZ VARCHAR(1),
    FKFMC_FPS INT,
    QRCODEQU VARCHAR(1),
    QRCODESIZE INT
);

-- 公共参数(WP14)、通知公告
CREATE TABLE IEDP_GGXX (
    CSXH VARCHAR(20) PRIMARY KEY,
    JG_DM VARCHAR(20),
    CSMC VARCHAR(100),
    CSNR VARCHAR(500),
    SYSM VARCHAR(500),
    YXBZ BIT
);

CREATE TABLE IEDP_GGInfos (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    NSRDZDAH VARCHAR(20),
    XH VARCHAR(20),
    TOPIC VARCHAR(200),
    SCBZ CHAR(1),
    YXJ VARCHAR(10),
    JZSJ DATETIME,
    ZWXX TEXT
);

CREATE TABLE IEDP_ID (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    ID_Friend INT
);

-- 建安、房地产项目
CREATE TABLE IEDP_JA_XMDJXX (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    NSRDZDAH VARCHAR(20),
    XMBM VARCHAR(50),
    GCXMMC VARCHAR(200),
    ZDKKJJE DECIMAL(18,2)
);

CREATE TABLE IEDP_FDC_XMDJ (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    NSRDZDAH VARCHAR(20),
    FDC_XMBH VARCHAR(50),
    FDC_XMMC VARCHAR(200)
);

CREATE TABLE IEDP_FDC_XMDJ_XHXX (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    FDC_XMBH VARCHAR(50),
    XH_ID VARCHAR(50),
    LPH VARCHAR(50),
    MJ DECIMAL(18,2),
    SFKP CHAR(1)
);

CREATE TABLE IEDP_FDC_XMDJ_FSLXX (
    ID INTEGER PRIMARY KEY AUTOINCREMENT,
    FDC_XMBH VARCHAR(50),
    FSL_ID VARCHAR(50),
    LPH VARCHAR(50),
    MJ DECIMAL(18,2),
    SFKP CHAR(1)
);

-- Seed rows of 017
INSERT INTO iedp_fp_location (id, x, y, FKCMCLXSZ, DYQR, DYJXZ, FKFMC_FPS, QRCODEQU, QRCODESIZE) VALUES (1, 0, 0, '1', '0', '0', NULL, 'M', 2);
INSERT INTO IEDP_GGXX (CSXH, JG_DM, CSMC, CSNR, SYSM, YXBZ) VALUES ('50007', '', '补打上传', 'Y', '首次打印时上传打印记录', 1);
INSERT INTO IEDP_HXYY (HXYY_DM, HXYY_MC, XYBZ, YXBZ) VALUES ('10', '空白作废', 'Y', 'Y');

INSERT INTO IEDP_DM_HY (HYFL_DM, HYFL_MC, SWJGLX) VALUES ('5191', '贸易代理', '0');
INSERT INTO IEDP_FP_ZL (NSRDZDAH, SWJGLX, FPZL_DM, FPZL_MC, DFFPKPXE, SCBZ) VALUES ('11010100000001', '0', '10101', '通用机打发票', 10000, 'N');
INSERT INTO IEDP_FP_HDXX (SFLXKJ, NSRDZDAH, LXKJZDFS, LXKJDYZGJE, SCSX_DM, SFESCDW, ESCSFLX, SWJGLX, SFSYZKPRJ, SCTS, MYKPXE, HZMYKPXE)
    VALUES ('Y', '11010100000001', 50, 50000, '01', 'N', '00', '0', 'Y', 10, NULL, NULL);
INSERT INTO IEDP_FP_KC (NSRDZDAH, KPDID, SWJGLX, FPZL_DM, FP_DM, FPQH, FPZH, FS, FP_KCZT_DM, CFBZ)
    VALUES ('11010100000001', '11010100000001001', '0', '10101', '111001771001', '00000001', '00000100', 100, '01', NULL);
INSERT INTO IEDP_FP_CYKHXXSZ (NSRDZDAH, KHXX_Number, KHXX_MC, DZ, YXBZ) VALUES ('11010100000001', '110108000000009', '北京示范科技有限公司', '北京市海淀区示范路9号', 1);
INSERT INTO IEDP_FP_CYKPXMSZ (NSRDZDAH, HYFL_DM, KPXM, JLDW, GG, DJ, YXBZ) VALUES ('11010100000001', '5191', '代理服务费', '次', '', 100, 1);
INSERT INTO IEDP_FP_CYKPXMSZ (NSRDZDAH, HYFL_DM, KPXM, JLDW, GG, DJ, YXBZ) VALUES ('11010100000001', '5191', '咨询服务费', '小时', '', 50.5, 1);

INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('FP_DM', '发票代码', 'input', 'VARCHAR(20)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('FPHM', '发票号码', 'input', 'VARCHAR(20)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('KPRQ', '开票日期', 'input', 'VARCHAR(20)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('HYFL_DM', '行业分类', 'input', 'VARCHAR(100)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('SPF_MC', '受票方名称', 'combo', 'VARCHAR(100)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('SPF_SBH', '受票方识别号', 'combo', 'VARCHAR(20)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('HJJE_XX', '合计金额(小写)', 'input', 'NUMBER(16,2)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('HJJE_DX', '合计金额(大写)', 'input', 'VARCHAR(100)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('BZ', '备注', 'combo', 'VARCHAR(200)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('KPF_MC', '开票方名称', 'input', 'VARCHAR(200)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('KPF_SBH', '开票方识别号', 'input', 'VARCHAR(20)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('KPR', '开票人', 'input', 'VARCHAR(50)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('CXH', '查验号', 'input', 'VARCHAR(20)');
INSERT INTO IEDP_DM_FPMB_DE4CELL (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('XM', '项目名称', 'combo', 'VARCHAR(100)');
INSERT INTO IEDP_DM_FPMB_DE4CELL (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('DW', '单位', 'input', 'VARCHAR(20)');
INSERT INTO IEDP_DM_FPMB_DE4CELL (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('SL', '数量', 'input', 'NUMBER(16,2)');
INSERT INTO IEDP_DM_FPMB_DE4CELL (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('DJ', '单价', 'input', 'NUMBER(16,2)');
INSERT INTO IEDP_DM_FPMB_DE4CELL (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('JE', '金额', 'input', 'NUMBER(16,2)');

INSERT INTO IEDP_MB_WH (ID, NSRDZDAH, MB_DM, MB_MC, BBH, SS_SWJG_DM, MBXX, YXQ_Q, YXQ_Z, SWJGLX)
    VALUES (1, '11010100000001', 'MB10101', '通用机打发票模板', '1', '11101010000', '', '2010-01-01', NULL, '0');
INSERT INTO IEDP_FP_MB_DZ (NSRDZDAH, MB_DM, FPZL_DM, HYFL_DM, SWJG_DM, SWJGLX) VALUES ('11010100000001', 'MB10101', '10101', '5191', '11101010000', '0');
INSERT INTO IEDP_FP_MB_Client (ID, WH_ID, PM_ZDY, GRID_ZDY, MB_ALL, FORMULA, PRINT_MB, C_BBH)
    VALUES (1, 1, '', '', '<root><version>1</version><pageSize>A5</pageSize><X_MM>210</X_MM><Y_MM>150</Y_MM><DYLS>1</DYLS><mxdata><title><clazz>label</clazz><X_mm>70</X_mm><Y_mm>4</Y_mm><width_mm>80</width_mm><height_mm>8</height_mm><content>通用机打发票</content><font>宋体</font><font_size>16</font_size></title><lFP_DM><clazz>label</clazz><X_mm>130</X_mm><Y_mm>14</Y_mm><width_mm>20</width_mm><height_mm>5</height_mm><content>发票代码</content><font>宋体</font><font_size>10</font_size></lFP_DM><FP_DM><clazz>input</clazz><X_mm>150</X_mm><Y_mm>13</Y_mm><width_mm>45</width_mm><height_mm>6</height_mm><DataElement>FP_DM</DataElement><readOnly>true</readOnly><font>宋体</font><font_size>10</font_size></FP_DM><lFPHM><clazz>label</clazz><X_mm>130</X_mm><Y_mm>21</Y_mm><width_mm>20</width_mm><height_mm>5</height_mm><content>发票号码</content><font>宋体</font><font_size>10</font_size></lFPHM><FPHM><clazz>input</clazz><X_mm>150</X_mm><Y_mm>20</Y_mm><width_mm>45</width_mm><height_mm>6</height_mm><DataElement>FPHM</DataElement><readOnly>true</readOnly><font>宋体</font><font_size>10</font_size></FPHM><lKPRQ><clazz>label</clazz><X_mm>10</X_mm><Y_mm>21</Y_mm><width_mm>20</width_mm><height_mm>5</height_mm><content>开票日期</content><font>宋体</font><font_size>10</font_size></lKPRQ><KPRQ><clazz>input</clazz><X_mm>30</X_mm><Y_mm>20</Y_mm><width_mm>35</width_mm><height_mm>6</height_mm><DataElement>KPRQ</DataElement><readOnly>true</readOnly><font>宋体</font><font_size>10</font_size></KPRQ><lHYFL><clazz>label</clazz><X_mm>70</X_mm><Y_mm>21</Y_mm><width_mm>20</width_mm><height_mm>5</height_mm><content>行业分类</content><font>宋体</font><font_size>10</font_size></lHYFL><HYFL_DM><clazz>input</clazz><X_mm>90</X_mm><Y_mm>20</Y_mm><width_mm>35</width_mm><height_mm>6</height_mm><DataElement>HYFL_DM</DataElement><readOnly>true</readOnly><font>宋体</font><font_size>10</font_size></HYFL_DM><lSPF_MC><clazz>label</clazz><X_mm>10</X_mm><Y_mm>29</Y_mm><width_mm>20</width_mm><height_mm>5</height_mm><content>受票方名称</content><font>宋体</font><font_size>10</font_size></lSPF_MC><SPF_MC><clazz>input</clazz><X_mm>30</X_mm><Y_mm>28</Y_mm><width_mm>95</width_mm><height_mm>6</height_mm><DataElement>SPF_MC</DataElement><required>true</required><Maxlength>100</Maxlength><font>宋体</font><font_size>10</font_size></SPF_MC><lSPF_SBH><clazz>label</clazz><X_mm>130</X_mm><Y_mm>29</Y_mm><width_mm>20</width_mm><height_mm>5</height_mm><content>受票方识别号</content><font>宋体</font><font_size>10</font_size></lSPF_SBH><SPF_SBH><clazz>input</clazz><X_mm>150</X_mm><Y_mm>28</Y_mm><width_mm>45</width_mm><height_mm>6</height_mm><DataElement>SPF_SBH</DataElement><Maxlength>20</Maxlength><font>宋体</font><font_size>10</font_size></SPF_SBH><grid><clazz>grid</clazz><X_mm>10</X_mm><Y_mm>37</Y_mm><width_mm>185</width_mm><height_mm>6</height_mm><row>1</row><maxrow>8</maxrow><col>5</col><items>cXM</items><items>cDW</items><items>cSL</items><items>cDJ</items><items>cJE</items><printflag>true</printflag><printBorder>true</printBorder></grid><cXM><clazz>grid_cell</clazz><cell_id>cXM</cell_id><X_mm>0</X_mm><Y_mm>37</Y_mm><width_mm>70</width_mm><height_mm>6</height_mm><content>项目名称</content><DataElement4CELL>XM</DataElement4CELL><cell_align>left</cell_align><font>宋体</font><font_size>10</font_size></cXM><cDW><clazz>grid_cell</clazz><cell_id>cDW</cell_id><X_mm>0</X_mm><Y_mm>37</Y_mm><width_mm>20</width_mm><height_mm>6</height_mm><content>单位</content><DataElement4CELL>DW</DataElement4CELL><cell_align>center</cell_align><font>宋体</font><font_size>10</font_size></cDW><cSL><clazz>grid_cell</clazz><cell_id>cSL</cell_id><X_mm>0</X_mm><Y_mm>37</Y_mm><width_mm>25</width_mm><height_mm>6</height_mm><content>数量</content><DataElement4CELL>SL</DataElement4CELL><cell_align>right</cell_align><font>宋体</font><font_size>10</font_size></cSL><cDJ><clazz>grid_cell</clazz><cell_id>cDJ</cell_id><X_mm>0</X_mm><Y_mm>37</Y_mm><width_mm>30</width_mm><height_mm>6</height_mm><content>单价</content><DataElement4CELL>DJ</DataElement4CELL><cell_align>right</cell_align><font>宋体</font><font_size>10</font_size></cDJ><cJE><clazz>grid_cell</clazz><cell_id>cJE</cell_id><X_mm>0</X_mm><Y_mm>37</Y_mm><width_mm>40</width_mm><height_mm>6</height_mm><content>金额</content><DataElement4CELL>JE</DataElement4CELL><cell_align>right</cell_align><font>宋体</font><font_size>10</font_size><formula>SL*DJ</formula><readOnly>true</readOnly></cJE><lHJJE_XX><clazz>label</clazz><X_mm>120</X_mm><Y_mm>95</Y_mm><width_mm>25</width_mm><height_mm>5</height_mm><content>合计(小写)</content><font>宋体</font><font_size>10</font_size></lHJJE_XX><HJJE_XX><clazz>input</clazz><X_mm>145</X_mm><Y_mm>94</Y_mm><width_mm>50</width_mm><height_mm>6</height_mm><DataElement>HJJE_XX</DataElement><formula>SUM(JE)</formula><readOnly>true</readOnly><font>宋体</font><font_size>10</font_size></HJJE_XX><lHJJE_DX><clazz>label</clazz><X_mm>10</X_mm><Y_mm>95</Y_mm><width_mm>25</width_mm><height_mm>5</height_mm><content>合计(大写)</content><font>宋体</font><font_size>10</font_size></lHJJE_DX><HJJE_DX><clazz>input</clazz><X_mm>35</X_mm><Y_mm>94</Y_mm><width_mm>80</width_mm><height_mm>6</height_mm><DataElement>HJJE_DX</DataElement><formula>NumUpper(HJJE_XX)</formula><readOnly>true</readOnly><font>宋体</font><font_size>10</font_size></HJJE_DX><lBZ><clazz>label</clazz><X_mm>10</X_mm><Y_mm>103</Y_mm><width_mm>20</width_mm><height_mm>5</height_mm><content>备注</content><font>宋体</font><font_size>10</font_size></lBZ><BZ><clazz>input</clazz><X_mm>30</X_mm><Y_mm>102</Y_mm><width_mm>165</width_mm><height_mm>6</height_mm><DataElement>BZ</DataElement><Maxlength>200</Maxlength><font>宋体</font><font_size>10</font_size></BZ><lKPF_MC><clazz>label</clazz><X_mm>10</X_mm><Y_mm>111</Y_mm><width_mm>25</width_mm><height_mm>5</height_mm><content>开票方名称</content><font>宋体</font><font_size>10</font_size></lKPF_MC><KPF_MC><clazz>input</clazz><X_mm>35</X_mm><Y_mm>110</Y_mm><width_mm>90</width_mm><height_mm>6</height_mm><DataElement>KPF_MC</DataElement><readOnly>true</readOnly><font>宋体</font><font_size>10</font_size></KPF_MC><lKPF_SBH><clazz>label</clazz><X_mm>130</X_mm><Y_mm>111</Y_mm><width_mm>20</width_mm><height_mm>5</height_mm><content>开票方识别号</content><font>宋体</font><font_size>10</font_size></lKPF_SBH><KPF_SBH><clazz>input</clazz><X_mm>150</X_mm><Y_mm>110</Y_mm><width_mm>45</width_mm><height_mm>6</height_mm><DataElement>KPF_SBH</DataElement><readOnly>true</readOnly><font>宋体</font><font_size>10</font_size></KPF_SBH><lKPR><clazz>label</clazz><X_mm>10</X_mm><Y_mm>119</Y_mm><width_mm>20</width_mm><height_mm>5</height_mm><content>开票人</content><font>宋体</font><font_size>10</font_size></lKPR><KPR><clazz>input</clazz><X_mm>30</X_mm><Y_mm>118</Y_mm><width_mm>35</width_mm><height_mm>6</height_mm><DataElement>KPR</DataElement><font>宋体</font><font_size>10</font_size></KPR><lCXH><clazz>label</clazz><X_mm>120</X_mm><Y_mm>119</Y_mm><width_mm>20</width_mm><height_mm>5</height_mm><content>查验号</content><font>宋体</font><font_size>10</font_size></lCXH><CXH><clazz>input</clazz><X_mm>140</X_mm><Y_mm>118</Y_mm><width_mm>55</width_mm><height_mm>6</height_mm><DataElement>CXH</DataElement><font>宋体</font><font_size>10</font_size></CXH><qrcode><clazz>qrcode</clazz><X_mm>172</X_mm><Y_mm>124</Y_mm><width_mm>25</width_mm><height_mm>25</height_mm></qrcode></mxdata></root>', '', '', '1');

-- 017 发票模板维护：票证模板设计器(工作台菜单)；设计器工具箱的自定义项 ZDYXM_1..5 为票面数据元
INSERT INTO iedp_modules (modulecode, modulename, CataGuid, isdispinnavbar, shortcutformenuitem, parentcode, islastlevel, redenorder)
    VALUES ('02100000', '发票模板维护', '', 1, '发票模板维护(&T)', '02000000', 1, 6);
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (10, '02100000');
INSERT INTO iedp_rolemodule (RoleID, modulecode) VALUES (20, '02100000');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('ZDYXM_1', '自定义项1', 'input', 'VARCHAR(100)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('ZDYXM_2', '自定义项2', 'input', 'VARCHAR(100)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('ZDYXM_3', '自定义项3', 'input', 'VARCHAR(100)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('ZDYXM_4', '自定义项4', 'input', 'VARCHAR(100)');
INSERT INTO IEDP_DM_FPMB_DE (DE_DM, DE_MC, CONTROL, DOMAIN) VALUES ('ZDYXM_5', '自定义项5', 'input', 'VARCHAR(100)');
