-- Example data for Paging.aspx: 30 rows.
CREATE TABLE IF NOT EXISTS Demo_Item (id int PRIMARY KEY, name varchar(50));
INSERT INTO Demo_Item SELECT i, 'Item ' || i FROM generate_series(1, 30) i ON CONFLICT DO NOTHING;
