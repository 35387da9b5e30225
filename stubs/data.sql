-- Tables of the stand-ins (the sign-in service's users, the other product's session keys) and the sample data.
-- Loaded once after db/schema.sql.

CREATE TABLE users (
    user_id varchar(16) PRIMARY KEY,
    group_id varchar(16) NOT NULL,
    user_code varchar(16) NOT NULL,
    group_code varchar(16) NOT NULL,
    manager_version varchar(16) NOT NULL,
    is_active boolean NOT NULL,
    nse varchar(3) NOT NULL,
    bse varchar(3) NOT NULL,
    mse varchar(3) NOT NULL,
    dse varchar(3) NOT NULL
);

CREATE TABLE session_keys (
    user_id varchar(16) NOT NULL,
    group_id varchar(16) NOT NULL,
    session_type integer NOT NULL,
    session_key varchar(64) NOT NULL,
    PRIMARY KEY (user_id, group_id, session_type)
);

INSERT INTO users VALUES
    ('1001', '10', 'DEALER1', 'GRP1', '10.0.0.1', true, 'ON', 'ON', 'ON', 'OFF'),
    ('1002', '10', 'DEALER2', 'GRP1', '10.0.0.1', false, 'ON', 'ON', 'ON', 'ON');

INSERT INTO session_keys VALUES ('1001', '10', 0, 'K7Q2-1001-SESSION');

INSERT INTO templates (user_code, template_id, assigned_columns, assigned_column_names)
SELECT user_code, 5,
    '5001|5002|76|8|5003|5004|5005|5006|5007|5008|5009|5010|5011|5012|5013|5014|5015|5016|5017|5018|5020|5019|5021|5022|5024|5025|5026|5023|5030|5031|5032|5033|5034|5035|5036|5037|5038|5039|5041|5042|5043|5044|5045|5046',
    'ScripName|ISIN|ClosingPrice|LTP|DPAvail|DPBlock|DPFree|DPValue|RecvAvail|RecvBlock|RecvFree|RecvValue|TodayAvail|TodayBlock|TodayFree|TodayValue|TotalAvail|TotalBlock|TotalFree|TotalValue|CollateralPrice|DPCollateralQty|DPCollateralHairCut%|DPSecurityCollateral|SARCollateralQty|SARSecurityCollateral|TotalSecurityCollateral|CreditForSale|AvailableWithPOOL|BlockedWithPOOL|FreeWithPOOL|ValueWithPOOL|POOLCollateralQty|POOLSecurityCollateral|POOLCollateralHaircut%|SARCollateralHaircut%|CFSHaircut%|ShortSellQty|PoolSARHolding|TotalCollateralQty|BuyAveragePrice|Indicator|CurrentValue|MTMValue'
FROM users;

INSERT INTO dp_details VALUES ('1001', '10', '1203320000012345'), ('1002', '10', '1203320000067890');
INSERT INTO pg_dealers VALUES ('127.0.0.1', 'PGD0001');
INSERT INTO collateral_block_logic VALUES (0);

-- Base quantities of each row; the COMBINED row holds DP and POOL and the sums of the segment rows.
-- Free, total, value and collateral figures follow from them (block logic 0, haircuts DP 10, POOL 10, SAR 20).
INSERT INTO stock_view
SELECT b.user_id, b.group_id, b.seg, b.token, 'EQ', b.symbol, b.scrip, b.isin, b.price, b.ltp,
    b.dp_av, b.dp_bl, b.dp_av - b.dp_bl, b.dp_av * b.price,
    b.recv_av, b.recv_bl, b.recv_av - b.recv_bl, b.recv_av * b.price,
    b.today_av, 0, b.today_av, b.today_av * b.price,
    t.total_av, t.total_bl, t.total_av - t.total_bl, t.total_av * b.price,
    b.dp_coll, b.price, 10, v.dp_value, 0,
    b.sar_coll, v.sar_value, v.dp_value + v.sar_value + v.pool_value,
    b.pool_av, b.pool_bl, b.pool_av - b.pool_bl, b.pool_av * b.price,
    b.pool_coll, v.pool_value, 10, 20, 0, 0,
    b.pool_av + b.recv_av, b.dp_coll + b.sar_coll + b.pool_coll,
    round(b.price * 0.9, 2), 'L', t.total_av * b.ltp, (b.ltp - round(b.price * 0.9, 2)) * t.total_av
FROM (VALUES
    ('1001', '10', 'NSE', '1594', 'INFY', 'INFOSYS LTD', 'INE009A01021', 1500.00, 1510.00, 0, 0, 0, 100, 0, 100, 5, 0, 0, 0),
    ('1001', '10', 'BSE', '500209', 'INFY', 'INFOSYS LTD', 'INE009A01021', 1500.00, 1510.00, 0, 0, 0, 40, 10, 40, 0, 0, 0, 0),
    ('1001', '10', 'MSE', '7001', 'INFY', 'INFOSYS LTD', 'INE009A01021', 1500.00, 1510.00, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0),
    ('1001', '10', 'COMBINED', NULL, 'INFY', 'INFOSYS LTD', 'INE009A01021', 1500.00, 1510.00, 50, 0, 50, 140, 10, 140, 5, 20, 0, 20),
    ('1001', '10', 'NSE', '11536', 'TCS', 'TATA CONSULTANCY SERV LT', 'INE467B01029', 3500.00, 3480.00, 0, 0, 0, 100, 0, 100, 0, 0, 0, 0),
    ('1001', '10', 'BSE', '532540', 'TCS', 'TATA CONSULTANCY SERV LT', 'INE467B01029', 3500.00, 3480.00, 0, 0, 0, 25, 0, 0, 0, 0, 0, 0),
    ('1001', '10', 'MSE', '7002', 'TCS', 'TATA CONSULTANCY SERV LT', 'INE467B01029', 3500.00, 3480.00, 0, 0, 0, 10, 0, 10, 0, 0, 0, 0),
    ('1001', '10', 'COMBINED', NULL, 'TCS', 'TATA CONSULTANCY SERV LT', 'INE467B01029', 3500.00, 3480.00, 50, 0, 50, 135, 0, 110, 0, 0, 0, 0),
    ('1002', '10', 'NSE', '1594', 'INFY', 'INFOSYS LTD', 'INE009A01021', 1500.00, 1510.00, 0, 0, 0, 10, 0, 10, 0, 0, 0, 0),
    ('1002', '10', 'BSE', '500209', 'INFY', 'INFOSYS LTD', 'INE009A01021', 1500.00, 1510.00, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0),
    ('1002', '10', 'MSE', '7001', 'INFY', 'INFOSYS LTD', 'INE009A01021', 1500.00, 1510.00, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0),
    ('1002', '10', 'DSE', '9001', 'INFY', 'INFOSYS LTD', 'INE009A01021', 1500.00, 1510.00, 0, 0, 0, 4, 0, 4, 0, 0, 0, 0),
    ('1002', '10', 'COMBINED', NULL, 'INFY', 'INFOSYS LTD', 'INE009A01021', 1500.00, 1510.00, 5, 0, 5, 14, 0, 14, 0, 0, 0, 0)
) AS b (user_id, group_id, seg, token, symbol, scrip, isin, price, ltp, dp_av, dp_bl, dp_coll, recv_av, recv_bl, sar_coll, today_av, pool_av, pool_bl, pool_coll)
CROSS JOIN LATERAL (SELECT b.dp_av + b.recv_av + b.today_av + b.pool_av AS total_av, b.dp_bl + b.recv_bl + b.pool_bl AS total_bl) AS t
CROSS JOIN LATERAL (SELECT
    least(b.dp_av - b.dp_bl, b.dp_coll) * 0.9 * b.price AS dp_value,
    least(b.recv_av - b.recv_bl, b.sar_coll) * 0.8 * b.price AS sar_value,
    least(b.pool_av - b.pool_bl, b.pool_coll) * 0.9 * b.price AS pool_value) AS v;
