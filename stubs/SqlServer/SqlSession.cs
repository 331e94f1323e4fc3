// Part of the SQL Server stand-in (see Program.cs): one client session on its PostgreSQL
// database, with SQL Server's transaction rules (named transactions, a failed statement that
// leaves the transaction open) and its catalogue of object names.
using System.Collections.Concurrent;
using System.Reflection;
using Npgsql;

namespace SqlServerStandIn
{
    /// <summary>An error that goes back to the client as a TDS ERROR token.</summary>
    public sealed class SqlError : Exception
    {
        public SqlError(int number, byte severity, string message) : base(message)
        {
            Number = number;
            Severity = severity;
        }

        public int Number { get; }

        public byte Severity { get; }
    }

    public static class Databases
    {
        private static readonly ConcurrentDictionary<string, Task> Ready = new ConcurrentDictionary<string, Task>();

        public static Task EnsureAsync(Settings settings, string database)
        {
            return Ready.GetOrAdd(database.ToLowerInvariant(), name => CreateAsync(settings, name));
        }

        private static async Task CreateAsync(Settings settings, string database)
        {
            await using (var admin = new NpgsqlConnection(settings.Admin))
            {
                await admin.OpenAsync();
                await EnsureOwnerAsync(admin, settings.OwnerRole);
                await using var exists = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = @name", admin);
                exists.Parameters.AddWithValue("name", database);
                if (await exists.ExecuteScalarAsync() == null)
                {
                    await using var create = new NpgsqlCommand($"CREATE DATABASE \"{database}\" OWNER \"{settings.OwnerRole}\"", admin);
                    await create.ExecuteNonQueryAsync();
                }
            }

            var builder = new NpgsqlConnectionStringBuilder(settings.Admin) { Database = database };
            await using var conn = new NpgsqlConnection(builder.ConnectionString);
            await conn.OpenAsync();
            using var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("PgHelpers.sql"));
            string helpers = (await reader.ReadToEndAsync()).Replace("{owner}", "\"" + settings.OwnerRole + "\"");
            await using var cmd = new NpgsqlCommand(helpers, conn);
            await cmd.ExecuteNonQueryAsync();
        }

        private static async Task EnsureOwnerAsync(NpgsqlConnection admin, string owner)
        {
            await using var cmd = new NpgsqlCommand(
                $"DO $$ BEGIN IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = '{owner}') THEN CREATE ROLE \"{owner}\" NOLOGIN; END IF; END $$", admin);
            await cmd.ExecuteNonQueryAsync();
        }

        /// <summary>A SQL Server login: a PostgreSQL role that may act as the owner role.</summary>
        public static async Task CreateLoginAsync(Settings settings, string name, string password)
        {
            await using var admin = new NpgsqlConnection(settings.Admin);
            await admin.OpenAsync();
            await EnsureOwnerAsync(admin, settings.OwnerRole);
            await using (var exists = new NpgsqlCommand("SELECT 1 FROM pg_roles WHERE rolname = @name", admin))
            {
                exists.Parameters.AddWithValue("name", name);
                string verb = await exists.ExecuteScalarAsync() == null ? "CREATE" : "ALTER";
                // Role DDL takes no parameters: the password goes in as a quoted literal.
                string literal = "'" + password.Replace("'", "''") + "'";
                await using var cmd = new NpgsqlCommand($"{verb} ROLE \"{name}\" LOGIN PASSWORD {literal}", admin);
                await cmd.ExecuteNonQueryAsync();
            }

            await using var grant = new NpgsqlCommand($"GRANT \"{settings.OwnerRole}\" TO \"{name}\"", admin);
            await grant.ExecuteNonQueryAsync();
            Console.WriteLine("login: " + name);
        }
    }

    public sealed class SqlSession : IAsyncDisposable
    {
        private readonly NpgsqlConnection _conn;
        private NpgsqlTransaction _tx;
        private string _txName;
        private readonly List<string> _savepoints = new List<string>();

        private SqlSession(NpgsqlConnection conn)
        {
            _conn = conn;
        }

        public string Database => _conn.Database;

        public bool InTransaction => _tx != null;

        public static async Task<SqlSession> OpenAsync(Settings settings, string user, string password, string database)
        {
            // Any database name is created on first connection. SQL Server instead refuses a login
            // to a database that does not exist.
            await Databases.EnsureAsync(settings, database);
            var builder = new NpgsqlConnectionStringBuilder(settings.PostgreSql)
            {
                Username = user,
                Password = password,
                Database = database.ToLowerInvariant(),
                Pooling = false,
            };
            var conn = new NpgsqlConnection(builder.ConnectionString);
            try
            {
                await conn.OpenAsync();
            }
            catch (PostgresException e) when (e.SqlState == "28P01" || e.SqlState == "28000")
            {
                await conn.DisposeAsync();
                throw new SqlError(18456, 14, $"Login failed for user '{user}'.");
            }

            return await StartAsync(conn, settings);
        }

        public static async Task<SqlSession> OpenAdminAsync(Settings settings, string database)
        {
            await Databases.EnsureAsync(settings, database);
            var builder = new NpgsqlConnectionStringBuilder(settings.Admin) { Database = database.ToLowerInvariant() };
            var conn = new NpgsqlConnection(builder.ConnectionString);
            await conn.OpenAsync();
            return await StartAsync(conn, settings);
        }

        private static async Task<SqlSession> StartAsync(NpgsqlConnection conn, Settings settings)
        {
            await using var cmd = new NpgsqlCommand(
                $"SET ROLE \"{settings.OwnerRole}\"; SET search_path = dbo, standin, public; SET datestyle = 'ISO, MDY'", conn);
            await cmd.ExecuteNonQueryAsync();
            return new SqlSession(conn);
        }

        public async ValueTask DisposeAsync()
        {
            await _conn.DisposeAsync();
        }

        public async Task BeginAsync(string name)
        {
            if (_tx != null)
            {
                // Nested BEGIN only counts up in SQL Server; one PostgreSQL transaction serves.
                return;
            }

            _tx = await _conn.BeginTransactionAsync(System.Data.IsolationLevel.ReadCommitted);
            _txName = name ?? string.Empty;
            _savepoints.Clear();
        }

        public async Task CommitAsync()
        {
            if (_tx == null)
            {
                throw new SqlError(3902, 16, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            }

            await _tx.CommitAsync();
            await EndAsync();
        }

        public async Task SaveAsync(string name)
        {
            if (_tx == null)
            {
                throw new SqlError(628, 16, "Cannot issue SAVE TRANSACTION when there is no active transaction.");
            }

            await _tx.SaveAsync(name);
            _savepoints.Add(name);
        }

        /// <summary>
        /// With a name, only the transaction's own name or a savepoint's is accepted; another name
        /// is refused and the transaction stays open.
        /// </summary>
        public async Task<bool> RollbackAsync(string name)
        {
            if (_tx == null)
            {
                throw new SqlError(3903, 16, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
            }

            if (!string.IsNullOrEmpty(name) && !string.Equals(name, _txName, StringComparison.OrdinalIgnoreCase))
            {
                int at = _savepoints.FindLastIndex(s => string.Equals(s, name, StringComparison.OrdinalIgnoreCase));
                if (at < 0)
                {
                    throw new SqlError(6401, 16, $"Cannot roll back {name}. No transaction or savepoint of that name was found.");
                }

                await _tx.RollbackAsync(_savepoints[at]);
                _savepoints.RemoveRange(at + 1, _savepoints.Count - at - 1);
                return false;
            }

            await _tx.RollbackAsync();
            await EndAsync();
            return true;
        }

        private async Task EndAsync()
        {
            await _tx.DisposeAsync();
            _tx = null;
            _txName = null;
        }

        /// <summary>
        /// Runs each statement of the batch; onResult gets the reader of a statement that returns
        /// rows (else null) and the rows affected. The first failing statement ends the batch; in a
        /// transaction only that statement is undone.
        /// </summary>
        public async Task ExecuteAsync(string batch, List<NpgsqlParameter> parameters, Func<NpgsqlDataReader, int, Task> onResult)
        {
            List<Statement> statements;
            try
            {
                statements = TSqlRewriter.Rewrite(batch);
            }
            catch (Exception e) when (e is NotSupportedException || e is FormatException || e is ArgumentException)
            {
                throw new SqlError(102, 15, "Incorrect syntax: " + e.Message);
            }

            for (int i = 0; i < statements.Count; i++)
            {
                try
                {
                    await ExecuteAsync(statements[i], parameters, onResult);
                }
                catch (PostgresException e) when (e.SqlState == "42804" && e.MessageText.StartsWith("UNION types", StringComparison.Ordinal))
                {
                    await ExecuteAsync(TSqlRewriter.Rewrite(batch, true)[i], parameters, onResult);
                }
            }
        }

        private async Task ExecuteAsync(Statement statement, List<NpgsqlParameter> parameters, Func<NpgsqlDataReader, int, Task> onResult)
        {
            {
                await using var cmd = new NpgsqlCommand(statement.Sql, _conn, _tx);
                cmd.CommandTimeout = 0;
                foreach (NpgsqlParameter p in parameters.Where(p => statement.Variables.Contains(p.ParameterName)))
                {
                    cmd.Parameters.Add(p.Clone());
                }

                if (_tx != null)
                {
                    await _tx.SaveAsync("standin_statement");
                }

                try
                {
                    await using (NpgsqlDataReader reader = await cmd.ExecuteReaderAsync())
                    {
                        do
                        {
                            await onResult(reader.FieldCount > 0 ? reader : null, Math.Max(reader.RecordsAffected, 0));
                        }
                        while (await reader.NextResultAsync());
                    }

                    if (statement.CreatedObject != null)
                    {
                        await RememberNameAsync(statement.CreatedObject);
                    }

                    if (_tx != null)
                    {
                        await _tx.ReleaseAsync("standin_statement");
                    }
                }
                catch (PostgresException e)
                {
                    if (_tx != null)
                    {
                        await _tx.RollbackAsync("standin_statement");
                    }

                    if (e.SqlState == "42804" && e.MessageText.StartsWith("UNION types", StringComparison.Ordinal))
                    {
                        throw;
                    }

                    Console.Error.WriteLine(e.MessageText + "\n  in: " + statement.Sql);

                    // Every PostgreSQL error reaches the client as number 50000, severity 16. SQL
                    // Server gives each error its own number and severity.
                    throw new SqlError(50000, 16, e.MessageText);
                }
            }
        }

        private async Task RememberNameAsync(string name)
        {
            await using var cmd = new NpgsqlCommand(
                "INSERT INTO standin.objects (lower_name, name) VALUES (lower(@name), @name) ON CONFLICT (lower_name) DO UPDATE SET name = excluded.name", _conn, _tx);
            cmd.Parameters.AddWithValue("name", name);
            await cmd.ExecuteNonQueryAsync();
        }
    }
}
