/*
 * Checks, through SqlClient against bom_report on the StandInServer, the T-SQL behaviour that
 * Bom6Report's statements depend on. This covers named transactions, LIKE patterns, string joining
 * and comparison, FOR XML PATH, and conditional view drops. Each test opens its own unpooled
 * connection with Open.
 */
using System;
using System.Data.SqlClient;
using Xunit;

namespace Bom.Tests.ReportDb
{
    /// <summary>The T-SQL rules that Bom6Report's statements rest on, through SqlClient and the stand-in.</summary>
    public class TSqlRuleTests
    {
        private static SqlConnection Open()
        {
            var conn = new SqlConnection($"Server={StandInServer.Server};User ID={StandInServer.ReportUser};Pwd={StandInServer.ReportPassword};Database=bom_report;Pooling=no");
            conn.Open();
            return conn;
        }

        [Fact]
        public void ANamedTransactionRollsBackOnlyByItsOwnName()
        {
            const string insert = "INSERT INTO dbo.t_environmental (environment_item, environment_value) VALUES ('RULE', 'x')";
            using (SqlConnection conn = Open())
            {
                // A rollback under a name other than the one the transaction began with must throw
                // a SqlException numbered 6401. The transaction stays open until the connection is
                // disposed.
                SqlTransaction tx = conn.BeginTransaction("SetInventory7");
                new SqlCommand(insert, conn, tx).ExecuteNonQuery();

                Assert.Equal(6401, Assert.Throws<SqlException>(() => tx.Rollback("SetInventory")).Number);
            }

            using (SqlConnection conn = Open())
            {
                SqlTransaction tx = conn.BeginTransaction("SetInventory7");
                new SqlCommand(insert, conn, tx).ExecuteNonQuery();
                // A rollback with the matching name undoes the insert, so no RULE row is left.
                tx.Rollback("SetInventory7");

                Assert.Equal(0, (int)new SqlCommand("SELECT count(*) FROM dbo.t_environmental WHERE environment_item = 'RULE'", conn).ExecuteScalar());
            }
        }

        [Fact]
        public void QueriesReadAsSqlServerWouldAnswer()
        {
            using (SqlConnection conn = Open())
            {
                object Scalar(string sql) => new SqlCommand(sql, conn).ExecuteScalar();

                // LIKE: case-insensitive, [0-9] classes, an escaped underscore.
                Assert.Equal(1, Scalar("SELECT count(*) FROM sysobjects WHERE name LIKE 'T\\_ENVIRONMENTAL' ESCAPE '\\'"));
                // Only the last two characters may be digits, so t_environmental must not match.
                Assert.Equal(0, Scalar("SELECT count(*) FROM sysobjects WHERE name LIKE 't\\_%\\_[0-9][0-9]' ESCAPE '\\' AND name = 't_environmental'"));
                // + joins strings, strings compare with numbers, and FOR XML PATH('') joins rows.
                Assert.Equal("ab", Scalar("SELECT N'a' + 'b'"));
                // The string '20100' is compared with the number 20100 and matches.
                Assert.Equal(1, Scalar("SELECT count(*) FROM (SELECT '20100' AS code) c WHERE code = 20100"));
                // Naming the column [data()] makes FOR XML PATH('') join the row values with a
                // space, giving "x y".
                Assert.Equal("x y", Scalar("SELECT (SELECT v AS [data()] FROM (SELECT 'x' AS v UNION SELECT 'y') t FOR XML PATH('')) AS joined"));
                new SqlCommand("CREATE VIEW dbo.v_rule AS SELECT 1 AS one", conn).ExecuteNonQuery();
                // The view is dropped only when OBJECT_ID finds it, and the count afterwards shows
                // it is gone.
                new SqlCommand("IF EXISTS (SELECT 1 FROM sysobjects WHERE id = OBJECT_ID('dbo.v_rule')) DROP VIEW dbo.v_rule", conn).ExecuteNonQuery();
                Assert.Equal(0, Scalar("SELECT count(*) FROM sysobjects WHERE name = 'v_rule'"));
            }
        }
    }
}
