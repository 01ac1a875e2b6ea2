-- RS back-office database stand-in (see README.md): the database RS on the stand-ins' MariaDB, holding what the RS
-- link reads per shop, in SQL mode through the RS_* procedures of ConnectDT and in ODBC mode through the RS_*.sql
-- scripts (odbc-mariadb): departments, sub-departments, tax codes, till transaction types, customers, suppliers,
-- products, the till journal of recent days and its archive of older days, purchases (orders, returns, invoices,
-- credit notes) with their lines. start.sh loads it once, with a sample shop RS1 dated from the day it is loaded.
CREATE DATABASE RS;
USE RS;

CREATE TABLE department (shop_code varchar(10) NOT NULL, dept_no varchar(32) NOT NULL, dept_name varchar(60) NOT NULL,
    PRIMARY KEY (shop_code, dept_no));
CREATE TABLE sub_department (shop_code varchar(10) NOT NULL, dept_no varchar(32) NOT NULL, sub_no varchar(10) NOT NULL,
    sub_name varchar(60) NOT NULL, PRIMARY KEY (shop_code, dept_no, sub_no));
CREATE TABLE tax (shop_code varchar(10) NOT NULL, tax_code int NOT NULL, tax_rate decimal(18, 4) NOT NULL, tax_name varchar(20) NOT NULL,
    PRIMARY KEY (shop_code, tax_code));
CREATE TABLE trans_type (shop_code varchar(10) NOT NULL, type_code int NOT NULL, type_name varchar(20) NOT NULL,
    PRIMARY KEY (shop_code, type_code));
-- ledger 0: customers, 1: suppliers
CREATE TABLE account (shop_code varchar(10) NOT NULL, ledger int NOT NULL, account_no varchar(20) NOT NULL, name varchar(60) NOT NULL,
    address1 varchar(60) NOT NULL DEFAULT '', address2 varchar(60) NOT NULL DEFAULT '', contact varchar(60) NOT NULL DEFAULT '',
    phone varchar(30) NOT NULL DEFAULT '', accounts_ref varchar(20) NOT NULL DEFAULT '', PRIMARY KEY (shop_code, ledger, account_no));
CREATE TABLE product (shop_code varchar(10) NOT NULL, supplier_code varchar(20) NOT NULL, item_code varchar(20) NOT NULL,
    barcode varchar(30) NOT NULL, description varchar(60) NOT NULL, dept_no varchar(32) NOT NULL, sub_no varchar(10) NOT NULL,
    PRIMARY KEY (shop_code, item_code, barcode));
CREATE TABLE till_journal (shop_code varchar(10) NOT NULL, trans_date datetime NOT NULL, till_no int NOT NULL, type_code int NOT NULL,
    reference varchar(20) NOT NULL, description varchar(20) NOT NULL, account varchar(8) NOT NULL DEFAULT '',
    dept_no varchar(32) NOT NULL DEFAULT '', sub_no varchar(20) NOT NULL DEFAULT '', tax_code int NOT NULL,
    goods decimal(19, 4) NOT NULL, tax decimal(19, 4) NOT NULL, KEY (shop_code, trans_date));
CREATE TABLE till_journal_archive LIKE till_journal;
-- doc_type PO order (delivery), RET return, INV invoice, CRN credit note
CREATE TABLE purchase (purchase_id int NOT NULL PRIMARY KEY, shop_code varchar(10) NOT NULL, doc_type varchar(3) NOT NULL,
    supplier_code varchar(20) NOT NULL, doc_no varchar(20) NOT NULL, delivery_no varchar(20) NOT NULL DEFAULT '', doc_date date NOT NULL,
    net decimal(19, 4) NOT NULL, tax decimal(19, 4) NOT NULL, gross decimal(19, 4) NOT NULL, KEY (shop_code, doc_date));
CREATE TABLE purchase_line (purchase_id int NOT NULL, line_no int NOT NULL, item_code varchar(20) NOT NULL, barcode varchar(30) NOT NULL,
    description varchar(60) NOT NULL, dept_no varchar(10) NOT NULL, sub_no varchar(10) NOT NULL, case_qty decimal(18, 4) NOT NULL,
    qty decimal(18, 4) NOT NULL, unit_cost decimal(19, 4) NOT NULL, net decimal(19, 4) NOT NULL, tax decimal(19, 4) NOT NULL,
    gross decimal(19, 4) NOT NULL, tax_rate decimal(18, 4) NOT NULL, PRIMARY KEY (purchase_id, line_no));

INSERT INTO department VALUES ('RS1', '1', 'Drinks'), ('RS1', '2', 'Snacks');
INSERT INTO sub_department VALUES ('RS1', '1', '11', 'Soft drinks'), ('RS1', '2', '21', 'Crisps');
INSERT INTO tax VALUES ('RS1', 1, 23, 'Standard'), ('RS1', 2, 13.5, 'Reduced');
INSERT INTO trans_type VALUES ('RS1', 1, 'Sales'), ('RS1', 5, 'Cash');
INSERT INTO account (shop_code, ledger, account_no, name, accounts_ref) VALUES ('RS1', 0, 'C1', 'Local Club', 'A#1'), ('RS1', 1, 'S1', 'Drinks Ltd', 'B#1');
INSERT INTO product VALUES ('RS1', 'S1', 'D1', '5000111000011', 'Cola 500ml', '1', '11');
INSERT INTO till_journal VALUES
    ('RS1', CURDATE() - INTERVAL 1 DAY + INTERVAL 10 HOUR, 1, 1, 'T1', 'Cola 500ml', '', '1', '11', 1, 2.46, 0.46),
    ('RS1', CURDATE() - INTERVAL 1 DAY + INTERVAL 10 HOUR, 1, 5, 'T1', 'Cash', '', '', '', 2, 2.46, 0);
INSERT INTO till_journal_archive VALUES
    ('RS1', CURDATE() - INTERVAL 2 DAY + INTERVAL 10 HOUR, 1, 1, 'T0', 'Crisps', '', '2', '21', 2, 1.14, 0.14);
INSERT INTO purchase VALUES (1, 'RS1', 'PO', 'S1', 'PO-5', 'DN-5', CURDATE() - INTERVAL 1 DAY, 10, 2.3, 12.3),
    (2, 'RS1', 'INV', 'S1', 'INV-5', 'DN-5', CURDATE() - INTERVAL 1 DAY, 10, 2.3, 12.3);
INSERT INTO purchase_line VALUES (1, 1, 'D1', '5000111000011', 'Cola 500ml', '1', '11', 24, 24, 0.4167, 10, 2.3, 12.3, 23),
    (2, 1, 'D1', '5000111000011', 'Cola 500ml', '1', '11', 24, 24, 0.4167, 10, 2.3, 12.3, 23);
