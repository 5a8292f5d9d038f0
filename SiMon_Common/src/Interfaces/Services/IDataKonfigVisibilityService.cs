/*
 * Classifies clsDataKonfig entries as safe to use or as user-created, both for single entries and
 * as filtered lists.
 */
using System.Collections.Generic;
using SiMon_Classes;

namespace SiMon_Common.Interfaces.Services;

public interface IDataKonfigVisibilityService
{
	bool IsDataKonfigSafe(clsDataKonfig dk);
	List<clsDataKonfig> GetSafeToUseDataKonfigs();
	bool IsDataKonfigUserCreated(clsDataKonfig dk);
	List<clsDataKonfig> GetUserCreatedDataKonfigs();
}
