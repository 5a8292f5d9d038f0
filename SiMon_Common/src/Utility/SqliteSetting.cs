/*
 * Generic row for one stored setting, keyed by SettingKey, with the key and value columns marked
 * NOT NULL.
 */
using SQLite;

namespace SiMon_Common.Utility;

public class SqliteSetting<T>
{
    [PrimaryKey]
    [NotNull]
    public string SettingKey { get; set; } = null!;

    public DateTime Update { get; set; }
    
    [NotNull] 
    [JetBrains.Annotations.NotNull]
    public T Value { get; set; } = default!;
}

/// <summary>
/// Each closed subclass gives sqlite-net one concrete class, and so one table, per value type.
/// </summary>
public class BooleanSqliteSetting: SqliteSetting<bool>;

public class IntegerSqliteSetting: SqliteSetting<int>;

public class DoubleSqliteSetting: SqliteSetting<double>;

public class StringSqliteSetting: SqliteSetting<string>;

public class DateTimeSqliteSetting : SqliteSetting<DateTime>;
