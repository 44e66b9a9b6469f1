-- The case categories on three levels that Util.GetCaseCategories reads.
CREATE TABLE CategoriesLevel1 (
    Code NVARCHAR(20) NOT NULL PRIMARY KEY,
    Name NVARCHAR(100) NOT NULL
);

CREATE TABLE CategoriesLevel2 (
    Category1 NVARCHAR(20) NOT NULL,
    Code NVARCHAR(20) NOT NULL,
    Name NVARCHAR(100) NOT NULL,
    PRIMARY KEY (Category1, Code)
);

CREATE TABLE CategoriesLevel3 (
    Category1 NVARCHAR(20) NOT NULL,
    Category2 NVARCHAR(20) NOT NULL,
    Code NVARCHAR(20) NOT NULL,
    Name NVARCHAR(100) NOT NULL,
    PRIMARY KEY (Category1, Category2, Code)
);
