CREATE TABLE IF NOT EXISTS towarysp (ean nvarchar(20), nazwa nvarchar(80), czakupu money, csprzedazy money, stan money, vat int)
