-- Database of the collateral modification page.

-- Stock view of a user and group: one row per segment (NSE, BSE, MSE, DSE) and scrip, and a COMBINED row
-- per scrip. A column for each template column id: 1 segment, 2 token, 3 series, 31 symbol, 76 closing price, 8 LTP,
-- 5001.. the scrip name, ISIN, DP, receivables, today, total, collateral and POOL figures.
CREATE TABLE stock_view (
    user_id varchar(16) NOT NULL,
    group_id varchar(16) NOT NULL,
    "1" varchar(10) NOT NULL,
    "2" varchar(10),
    "3" varchar(4),
    "31" varchar(20) NOT NULL,
    "5001" varchar(60),
    "5002" varchar(12) NOT NULL,
    "76" numeric(14, 2) NOT NULL DEFAULT 0,
    "8" numeric(14, 2) NOT NULL DEFAULT 0,
    "5003" integer NOT NULL DEFAULT 0,
    "5004" integer NOT NULL DEFAULT 0,
    "5005" integer NOT NULL DEFAULT 0,
    "5006" numeric(16, 2) NOT NULL DEFAULT 0,
    "5007" integer NOT NULL DEFAULT 0,
    "5008" integer NOT NULL DEFAULT 0,
    "5009" integer NOT NULL DEFAULT 0,
    "5010" numeric(16, 2) NOT NULL DEFAULT 0,
    "5011" integer NOT NULL DEFAULT 0,
    "5012" integer NOT NULL DEFAULT 0,
    "5013" integer NOT NULL DEFAULT 0,
    "5014" numeric(16, 2) NOT NULL DEFAULT 0,
    "5015" integer NOT NULL DEFAULT 0,
    "5016" integer NOT NULL DEFAULT 0,
    "5017" integer NOT NULL DEFAULT 0,
    "5018" numeric(16, 2) NOT NULL DEFAULT 0,
    "5019" integer NOT NULL DEFAULT 0,
    "5020" numeric(14, 2) NOT NULL DEFAULT 0,
    "5021" numeric(6, 2) NOT NULL DEFAULT 0,
    "5022" numeric(16, 2) NOT NULL DEFAULT 0,
    "5023" numeric(16, 2) NOT NULL DEFAULT 0,
    "5024" integer NOT NULL DEFAULT 0,
    "5025" numeric(16, 2) NOT NULL DEFAULT 0,
    "5026" numeric(16, 2) NOT NULL DEFAULT 0,
    "5030" integer NOT NULL DEFAULT 0,
    "5031" integer NOT NULL DEFAULT 0,
    "5032" integer NOT NULL DEFAULT 0,
    "5033" numeric(16, 2) NOT NULL DEFAULT 0,
    "5034" integer NOT NULL DEFAULT 0,
    "5035" numeric(16, 2) NOT NULL DEFAULT 0,
    "5036" numeric(6, 2) NOT NULL DEFAULT 0,
    "5037" numeric(6, 2) NOT NULL DEFAULT 0,
    "5038" numeric(6, 2) NOT NULL DEFAULT 0,
    "5039" integer NOT NULL DEFAULT 0,
    "5041" integer NOT NULL DEFAULT 0,
    "5042" integer NOT NULL DEFAULT 0,
    "5043" numeric(14, 2) NOT NULL DEFAULT 0,
    "5044" varchar(4),
    "5045" numeric(16, 2) NOT NULL DEFAULT 0,
    "5046" numeric(16, 2) NOT NULL DEFAULT 0,
    PRIMARY KEY (user_id, group_id, "1", "5002")
);

-- Report templates of a user: "|" separated column ids and names.
CREATE TABLE templates (
    user_code varchar(16) NOT NULL,
    template_id integer NOT NULL,
    is_default boolean NOT NULL DEFAULT false,
    is_mobile boolean NOT NULL DEFAULT false,
    assigned_columns text NOT NULL,
    assigned_column_names text NOT NULL,
    PRIMARY KEY (user_code, template_id, is_default, is_mobile)
);

-- DP (depository) details of a user and group.
CREATE TABLE dp_details (
    user_id varchar(16) NOT NULL,
    group_id varchar(16) NOT NULL,
    beneficiary_account_number varchar(16) NOT NULL,
    PRIMARY KEY (user_id, group_id)
);

-- PG dealer id of each order management server address.
CREATE TABLE pg_dealers (
    om_ip varchar(40) PRIMARY KEY,
    pg_dealer_id varchar(16) NOT NULL
);

-- Collateral block logic: 0 blocks what is not free of the available quantity, 1 blocks up to the blocked quantity.
CREATE TABLE collateral_block_logic (
    n_block_logic integer NOT NULL
);
