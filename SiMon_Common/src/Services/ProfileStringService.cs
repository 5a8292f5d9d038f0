/*
 * Recognises profile strings of the form loginname@hostname[:port]/type and parses them into
 * ProfileParams. IsSimpleMatch accepts any non-blank text, while IsExtendedMatch and
 * GetExtendedMatch share one regex instance. Missing or unparsable parts fall back to Monitoring
 * and port 80.
 */
using System.Text.RegularExpressions;

using SiMon_Classes;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Models;

namespace SiMon_Common.Services;

public class ProfileStringService : IProfileStringService
{
	/// <summary>
	/// The pattern is unanchored, so text after the type digit is ignored and any leading text
	/// becomes part of loginname.
	/// </summary>
	private readonly Regex _ExtendedProfileStringRegex = new("(?<loginname>.+?)@(?<hostname>.+?)(:(?<port>[0-9]+))?/(?<profiletype>[01])");

	public bool IsSimpleMatch(string profileString)
	{
		if (string.IsNullOrWhiteSpace(profileString)) return false;
		return true;
	}


	public bool IsExtendedMatch(string profileString)
	{
		if (string.IsNullOrWhiteSpace(profileString)) return false;
		return _ExtendedProfileStringRegex.IsMatch(profileString);
	}


	public ProfileParams? GetExtendedMatch(string profileString)
	{
		// There is no blank check here, so callers must pass a non-null string; Regex.Match throws
		// on null.
		var match = _ExtendedProfileStringRegex.Match(profileString);
		if (!match.Success) return null;

		var loginname = "";
		var hostname = "";
		var profiletype = UserProfileType.Monitoring;
		var port = 80;
		var groups = match.Groups;

		if (groups.TryGetValue("loginname", out var loginnameGroup) && loginnameGroup?.Value is { } loginnameValue)
		{
			loginname = loginnameValue;
		}

		if (groups.TryGetValue("hostname", out var hostnameGroup) && hostnameGroup?.Value is { } hostnameValue)
		{
			hostname = hostnameValue;
		}

		if (groups.TryGetValue("profiletype", out var profiletypeGroup) && profiletypeGroup?.Value is { } profiletypeValue)
		{
			profiletype = profiletypeValue switch
			{
				"1" => UserProfileType.Administration,
				_ => UserProfileType.Monitoring,
			};
		}


		// An absent port group has an empty Value, so TryParse fails and 80 stays; e.g.
		// "admin@db/1" gives port 80 while "admin@db:1433/1" gives 1433.
		if (groups.TryGetValue("port", out var portGroup) && portGroup?.Value is { } portValue && int.TryParse(portValue, out var parsedPort))
		{
			port = parsedPort;
		}


		return new(loginname, hostname, profiletype, port);
	}
}
