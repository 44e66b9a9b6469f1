-- Sample case categories for the example site.
INSERT INTO CategoriesLevel1 (Code, Name) VALUES ('HW', 'Hardware');
INSERT INTO CategoriesLevel1 (Code, Name) VALUES ('SW', 'Software');
INSERT INTO CategoriesLevel2 (Category1, Code, Name) VALUES ('HW', 'PC', 'Computer');
INSERT INTO CategoriesLevel2 (Category1, Code, Name) VALUES ('HW', 'PR', 'Printer');
INSERT INTO CategoriesLevel2 (Category1, Code, Name) VALUES ('SW', 'OF', 'Office');
INSERT INTO CategoriesLevel3 (Category1, Category2, Code, Name) VALUES ('HW', 'PC', 'KB', 'Keyboard');
INSERT INTO CategoriesLevel3 (Category1, Category2, Code, Name) VALUES ('HW', 'PC', 'SC', 'Screen');
INSERT INTO CategoriesLevel3 (Category1, Category2, Code, Name) VALUES ('SW', 'OF', 'WD', 'Word processor');
