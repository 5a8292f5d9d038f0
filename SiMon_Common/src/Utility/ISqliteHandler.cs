/*
 * Adds typed key-value get and set methods over the SQLite connection for bool, DateTime, double,
 * int and string. Each getter takes the default value to return when the key is missing.
 */
using System;
using System.Threading.Tasks;
using SQLite;

namespace SiMon_Common.Utility;

public interface ISqliteHandler : IReadOnlySqliteHandler
{
	Task<bool> GetBool(string key, bool defaultValue);
	Task<DateTime> GetDateTime(string key, DateTime defaultValue);
	Task<double> GetDouble(string key, double defaultValue);
	Task<int> GetInt(string key, int defaultValue);
	Task<string> GetString(string key, string defaultValue);
	Task SetBool(string key, bool value);
	Task SetDateTime(string key, DateTime value);
	Task SetDouble(string key, double value);
	Task SetInt(string key, int value);
	Task SetString(string key, string value);
}
