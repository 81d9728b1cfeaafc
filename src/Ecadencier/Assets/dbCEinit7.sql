CREATE TABLE IF NOT EXISTS pliki (Id integer primary key, data_bl datetime, numer nvarchar(40))
CREATE TABLE IF NOT EXISTS pozycje (idPliku int, ean nvarchar(20), itm8 nvarchar(20), cz money, cs money, ilosc money, termin nvarchar(20), dlv nvarchar(20), nrzamitm nvarchar(40), itm8z nvarchar(20))
