-- 資料表：SC_FEEDBACK（Tools_mnt_01 新聞報導紀錄）、SC_ADDRESSBOOK（Tools_mnt_02 通訊錄）
-- 由 site.sh 建立；已存在時不變動

CREATE TABLE IF NOT EXISTS SC_FEEDBACK (
    FB_SN                  int          NOT NULL PRIMARY KEY,
    FB_NUM                 varchar(50)  NOT NULL DEFAULT '',
    FB_DATE                int          NOT NULL DEFAULT 0,      -- yyyyMMdd
    FB_NEWSPAPER           varchar(10)  NOT NULL DEFAULT '',
    FB_LAYOUT              varchar(10)  NOT NULL DEFAULT '',
    FB_PAGE                varchar(20)  NOT NULL DEFAULT '',
    FB_COUNT               varchar(10)  NOT NULL DEFAULT '',
    FB_WAY                 varchar(10)  NOT NULL DEFAULT '',
    FB_WHERE               varchar(10)  NOT NULL DEFAULT '',
    FB_EXPERT              varchar(10)  NOT NULL DEFAULT '',
    FB_INFLICTER_SEX       varchar(10)  NOT NULL DEFAULT '',
    FB_INFLICTER_AGE       varchar(10)  NOT NULL DEFAULT '',
    FB_INFLICTER_MARRIAGE  varchar(10)  NOT NULL DEFAULT '',
    FB_INFLICTER_SUICIDE   varchar(10)  NOT NULL DEFAULT '',
    FB_INFLICTER_DISEASE   varchar(10)  NOT NULL DEFAULT '',
    FB_INFLICTER_SPIRIT    varchar(10)  NOT NULL DEFAULT '',
    FB_INFLICTER_WINE      varchar(10)  NOT NULL DEFAULT '',
    FB_INFLICTER_LERRER    varchar(10)  NOT NULL DEFAULT '',
    FB_INFLICTER_RECORD    varchar(10)  NOT NULL DEFAULT '',
    FB_INFLICTER_FACTOR    varchar(10)  NOT NULL DEFAULT '',
    FB_INFLICTER_RESULT    varchar(10)  NOT NULL DEFAULT '',
    FB_VICTIMCOUNT         varchar(10)  NOT NULL DEFAULT '',
    FB_BETWEEN             varchar(10)  NOT NULL DEFAULT '',
    FB_RELATIONSHIP        varchar(10)  NOT NULL DEFAULT '',
    FB_KIND                varchar(10)  NOT NULL DEFAULT '',
    FB_VICTIM_SEX          varchar(10)  NOT NULL DEFAULT '',
    FB_VICTIM_AGE          varchar(10)  NOT NULL DEFAULT '',
    FB_VICTIM_MURDER       varchar(10)  NOT NULL DEFAULT '',
    FB_VICTIM_SPIRIT       varchar(10)  NOT NULL DEFAULT '',
    FB_VICTIM_DISEASE      varchar(10)  NOT NULL DEFAULT '',
    FB_VICTIM_RESULT       varchar(10)  NOT NULL DEFAULT '',
    FB_UPDDATE             datetime     NULL,
    FB_UPDUSER             varchar(20)  NOT NULL DEFAULT ''
) DEFAULT CHARSET=utf8mb4;

-- 長度依 Tools_mnt_02 匯入檢查
CREATE TABLE IF NOT EXISTS SC_ADDRESSBOOK (
    AB_SN        int           NOT NULL PRIMARY KEY,
    AB_NAME      varchar(20)   NOT NULL DEFAULT '',
    AB_COMPANY   varchar(20)   NOT NULL DEFAULT '',
    AB_TITLE     varchar(20)   NOT NULL DEFAULT '',
    AB_ADDR      varchar(40)   NOT NULL DEFAULT '',
    AB_PHONE     varchar(50)   NOT NULL DEFAULT '',
    AB_MOBILE    varchar(10)   NOT NULL DEFAULT '',
    AB_MAIL      varchar(50)   NOT NULL DEFAULT '',
    AB_CATEGORY  varchar(20)   NOT NULL DEFAULT '',
    AB_NOTE      varchar(100)  NOT NULL DEFAULT '',
    AB_UPDDATE   datetime      NULL,
    AB_UPDUSER   varchar(20)   NOT NULL DEFAULT ''
) DEFAULT CHARSET=utf8mb4;
