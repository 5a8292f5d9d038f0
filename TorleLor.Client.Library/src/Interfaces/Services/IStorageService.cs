/*
 * Declares key-value storage for bool, date, number and string values plus a recent projects list;
 * every typed read takes a default value from the caller.
 */
using TorleLor.Client.Library.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.Interfaces.Services;

public interface IStorageService
{
    bool Initialised { get; }

    Task<bool> EnsureDbIsInitialised();
    Task<bool> GetBool(string key, bool defaultValue);
    Task<DateTime> GetDateTime(string key, DateTime defaultValue);
    Task<double> GetDouble(string key, double defaultValue);
    Task<int> GetInt(string key, int defaultValue);
    /// <summary>
    /// amount defaults to ten when the caller gives no count.
    /// </summary>
    Task<List<RecentProject>> GetRecentProjects(int amount = 10);
    Task<string> GetString(string key, string defaultValue);

    Task SetBool(string key, bool value);
    Task SetDateTime(string key, DateTime value);
    Task SetDouble(string key, double value);
    Task SetInt(string key, int value);
    Task SetString(string key, string value);

    Task StoreRecentProject(RecentProject project);
}
