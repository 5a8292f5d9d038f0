/*
 * Stores typed settings in a read-write SQLite database, using one table per value type keyed by
 * setting name, on a connection supplied by the read-only base handler. InitialiseDatabaseAsync
 * creates the setting tables and then calls an overridable hook. Getters fall back to the caller's
 * default when there is no connection or no row. Setters need an open connection and throw
 * otherwise. Each setter looks the key up, then either updates the found row or inserts a new one,
 * stamping the UTC write time.
 */
using System.Diagnostics.CodeAnalysis;
using SiMon_Common.Exceptions;
using SQLite;

namespace SiMon_Common.Utility;

public abstract class SqliteHandler: ReadOnlySqliteHandler, ISqliteHandler
{
    /// <summary>
    /// FullMutex serialises use of the connection across threads, and Create makes the database
    /// file if it does not exist yet.
    /// </summary>
    public const SQLiteOpenFlags ReadWriteFlags = SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite;
    
    protected SqliteHandler(string databasePath) : base(databasePath) {}

    /// <summary>
    /// The third argument has sqlite-net store DateTime values as ticks, which covers both the
    /// Update stamps and DateTimeSqliteSetting values.
    /// </summary>
    protected override SQLiteAsyncConnection CreateConnection() => 
        new(DatabasePath, ReadWriteFlags, true);
    
    /// <summary>
    /// Returns false instead of throwing when there is no connection, or when table creation or the
    /// hook fails; the exception itself is discarded.
    /// </summary>
    public override async Task<bool> InitialiseDatabaseAsync()
    {
        var db = DBConn;
        if (db == null) return false;
        
        try
        {
            await CreateDatabaseTables(db);
            // Runs only after every table exists, so overrides of the hook can already read and
            // write settings.
            await AfterDatabaseTablesCreated();
            return true;
        } 
        catch (Exception) 
        { 
            return false; 
        }
    }

    /// <summary>
    /// Overrides that create further tables should still await this base version or
    /// CreateSettingsTables, otherwise the setting tables are never created.
    /// </summary>
    protected virtual async Task CreateDatabaseTables(SQLiteAsyncConnection connection)
    {
        await CreateSettingsTables(connection);
    }
    
    /// <summary>
    /// Each value type gets its own table, so the same key can hold separate entries, for example
    /// as an int and as a string.
    /// </summary>
    protected static async Task CreateSettingsTables(SQLiteAsyncConnection connection)
    {
        await connection.CreateTableAsync<BooleanSqliteSetting>();
        await connection.CreateTableAsync<IntegerSqliteSetting>();
        await connection.CreateTableAsync<DoubleSqliteSetting>();
        await connection.CreateTableAsync<StringSqliteSetting>();
        await connection.CreateTableAsync<DateTimeSqliteSetting>();
    }

    /// <summary>
    /// Extension point awaited by InitialiseDatabaseAsync after table creation; it does nothing
    /// here.
    /// </summary>
    protected virtual async Task AfterDatabaseTablesCreated()
    {
        await Task.CompletedTask;
    }

    /// <summary>
    /// Either returns true with a non-null connection or throws DatabaseConnectionException, so
    /// callers can use the out value once the call returns.
    /// </summary>
    protected internal bool GetOpenConnectionThrowOtherwise([NotNullWhen(true)] out SQLiteAsyncConnection? openConnection)
    {
        openConnection = DBConn;
        if (IsOpen && openConnection is not null)
            return true;
        else
            throw new DatabaseConnectionException("Database connection was not open, open first");
    }

    /// <summary>
    /// Only a missing connection short-circuits here; unlike the setters, IsOpen is not checked.
    /// FindAsync looks the key up by primary key and yields null when there is no row. For example,
    /// GetInt("x", 5) returns 5 until SetInt has stored "x". The other getters follow this pattern.
    /// </summary>
    public async Task<int>GetInt(string key, int defaultValue)
    {
        var connection = DBConn;
        if (connection == null) return defaultValue;
        
        var setting = await connection.FindAsync<IntegerSqliteSetting>(key);
        return setting?.Value ?? defaultValue;
    }
    
    public async Task<bool> GetBool(string key, bool defaultValue)
    {
        var connection = DBConn;
        if (connection == null) return defaultValue;
        var setting = await connection.FindAsync<BooleanSqliteSetting>(key);
        return setting?.Value ?? defaultValue;
    }
    
    public async Task<double> GetDouble(string key, double defaultValue)
    {
        var connection = DBConn;
        if (connection == null) return defaultValue;
        
        var setting = await connection.FindAsync<DoubleSqliteSetting>(key);
        return setting?.Value ?? defaultValue;
    }

    public async Task<DateTime> GetDateTime(string key, DateTime defaultValue)
    {
        var connection = DBConn;
        if (connection == null) return defaultValue;
        
        var setting = await connection.FindAsync<DateTimeSqliteSetting>(key);
        return setting?.Value ?? defaultValue;
    }
    
    public async Task<string> GetString(string key, string defaultValue)
    {
        var connection = DBConn;
        if (connection == null) return defaultValue;
        
        var setting = await connection.FindAsync<StringSqliteSetting>(key);
        return setting?.Value ?? defaultValue;
    }

    /// <summary>
    /// Update is refreshed on both paths, so it records the most recent write. The other setters
    /// repeat this logic against their own tables.
    /// </summary>
    public async Task SetInt(string key, int value)
    {
        if (!GetOpenConnectionThrowOtherwise(out var connection)) 
            return;
        
        var setting = await connection.FindAsync<IntegerSqliteSetting>(key);
        if (setting != null)
        {
            setting.Value = value;
            setting.Update = DateTime.UtcNow;
            await connection.UpdateAsync(setting);
        }
        else
        {
            setting = new IntegerSqliteSetting { SettingKey = key, Value = value, Update = DateTime.UtcNow };
            await connection.InsertAsync(setting);
        }
    }
    
    public async Task SetBool(string key, bool value)
    {
        if (!GetOpenConnectionThrowOtherwise(out var connection)) 
            return;
        
        var setting = await connection.FindAsync<BooleanSqliteSetting>(key);
        if (setting != null)
        {
            setting.Value = value;
            setting.Update = DateTime.UtcNow;
            await connection.UpdateAsync(setting);
        }
        else
        {
            setting = new BooleanSqliteSetting { SettingKey = key, Value = value, Update = DateTime.UtcNow };
            await connection.InsertAsync(setting);
        }
    }
    
    public async Task SetDouble(string key, double value)
    {
        if (!GetOpenConnectionThrowOtherwise(out var connection)) 
            return;
        
        var setting = await connection.FindAsync<DoubleSqliteSetting>(key);
        if (setting != null)
        {
            setting.Value = value;
            setting.Update = DateTime.UtcNow;
            await connection.UpdateAsync(setting);
        }
        else
        {
            setting = new DoubleSqliteSetting { SettingKey = key, Value = value, Update = DateTime.UtcNow };
            await connection.InsertAsync(setting);
        }
    }
    
    public async Task SetDateTime(string key, DateTime value)
    {
        if (!GetOpenConnectionThrowOtherwise(out var connection)) 
            return;
        
        var setting = await connection.FindAsync<DateTimeSqliteSetting>(key);
        if (setting != null)
        {
            setting.Value = value;
            setting.Update = DateTime.UtcNow;
            await connection.UpdateAsync(setting);
        }
        else
        {
            setting = new DateTimeSqliteSetting { SettingKey = key, Value = value, Update = DateTime.UtcNow };
            await connection.InsertAsync(setting);
        }
    }
    
    public async Task SetString(string key, string value)
    {
        if (!GetOpenConnectionThrowOtherwise(out var connection)) 
            return;
        
        var setting = await connection.FindAsync<StringSqliteSetting>(key);
        if (setting != null)
        {
            setting.Value = value;
            setting.Update = DateTime.UtcNow;
            await connection.UpdateAsync(setting);
        }
        else
        {
            setting = new StringSqliteSetting { SettingKey = key, Value = value, Update = DateTime.UtcNow };
            await connection.InsertAsync(setting);
        }
    }
}
