/*
 * Tests a profile string for a simple or extended match and parses an extended match into
 * ProfileParams.
 */
using SiMon_Common.Models;

namespace SiMon_Common.Interfaces.Services;


public interface IProfileStringService
{
	bool IsSimpleMatch(string profileString);
	bool IsExtendedMatch(string profileString);
	ProfileParams GetExtendedMatch(string profileString);
}
