INSERT INTO CategoriesLevel1 (Code, Name) VALUES ('20', 'Software');
INSERT INTO CategoriesLevel1 (Code, Name) VALUES ('10', 'Hardware');
INSERT INTO CategoriesLevel2 (Category1, Code, Name) VALUES ('10', '01', 'Computer');
INSERT INTO CategoriesLevel2 (Category1, Code, Name) VALUES ('10', '02', 'Printer');
INSERT INTO CategoriesLevel2 (Category1, Code, Name) VALUES ('20', '01', 'Office');
INSERT INTO CategoriesLevel2 (Category1, Code, Name) VALUES ('99', '01', 'Orphan');
INSERT INTO CategoriesLevel3 (Category1, Category2, Code, Name) VALUES ('10', '01', '01', 'Keyboard');
INSERT INTO CategoriesLevel3 (Category1, Category2, Code, Name) VALUES ('10', '01', '02', 'Screen');
