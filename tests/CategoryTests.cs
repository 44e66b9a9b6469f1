/*
 * Runs Util.GetCaseCategories against a database server that a Python script in stubs starts with
 * schema.sql and tests/categories.sql, on the port named in the connection string. The test first
 * checks that the categories come back as a tree, then renames the level-three table so that the
 * query fails.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

public class CategoryTests
{
    [Fact]
    public void CategoriesComeAsATreeInCodeOrder()
    {
        string dataSource = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["DuoSTATIONConnectionString"].ConnectionString).DataSource;
        // The data source must have the form host,port. The part after the comma, such as 1433 in
        // localhost,1433, becomes the script's port argument. A data source without a comma throws
        // here.
        ProcessStartInfo start = new ProcessStartInfo("python3", "stubs/sqlserver.py " + dataSource.Split(',')[1] + " schema.sql tests/categories.sql")
        {
            WorkingDirectory = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../..")),
            UseShellExecute = false,
            RedirectStandardOutput = true,
        };
        using (Process server = Process.Start(start))
        {
            try
            {
                // Blocks until the script prints its first line, so no query is sent before the
                // server listens.
                Assert.StartsWith("SQL Server stand-in listening", server.StandardOutput.ReadLine());
                ICollection categories = null;
                frmcase_aspx.Run(p => categories = Util.GetCaseCategories(p));
                // Second-level names carry three non-breaking spaces and third-level names carry
                // six; each child follows its parent, ordered by code.
                string two = new string('\u00a0', 3), three = new string('\u00a0', 6);
                Assert.Equal(new[]
                {
                    "10 Hardware",
                    "10;01 " + two + "Computer",
                    "10;01;01 " + three + "Keyboard",
                    "10;01;02 " + three + "Screen",
                    "10;02 " + two + "Printer",
                    "20 Software",
                    "20;01 " + two + "Office",
                }, ((DataView)categories).Cast<DataRowView>().Select(row => row["Code"] + " " + row["Name"]));

                // A failing query gives its connection back: App.config's pool holds only one.
                Execute("ALTER TABLE CategoriesLevel3 RENAME TO Moved");
                Exception failure = Assert.ThrowsAny<Exception>(() => frmcase_aspx.Run(p => Util.GetCaseCategories(p)));
                Assert.Contains("CategoriesLevel3", failure.ToString());
                // Execute uses Util's connection string and so draws from the same pool; this
                // statement needs the connection that the failed call gave back.
                Execute("ALTER TABLE Moved RENAME TO CategoriesLevel3");
            }
            finally
            {
                // Runs in finally so the server process ends even when an assertion fails.
                server.Kill();
            }
        }
    }

    static void Execute(string sql)
    {
        using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DuoSTATIONConnectionString"].ConnectionString))
        {
            connection.Open();
            new SqlCommand(sql, connection).ExecuteNonQuery();
        }
    }
}
