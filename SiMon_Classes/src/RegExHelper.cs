using System.Text.RegularExpressions;

namespace SiMon_Classes
{
	public static class RegExHelper
	{
		public static bool ServerPortSplit(string _line, ref string _server, ref int _port)
		{
			// The greedy server group makes the last colon count, so "::1:502" gives server "::1"
			// and port 502. The pattern is not anchored, so text after the port is ignored.
			Regex serverPortRegex = new Regex(@"(?<server>.*):(?<port>\d{2,5})");

			if (string.IsNullOrEmpty(_line))
			{
				return false;
			}

			Match match = serverPortRegex.Match(_line);
			if (!match.Success)
			{
				return false;
			}

			Group portGroup = match.Groups["port"];
			if (portGroup is null)
			{
				return false;
			}

			// The port is only checked to have 2 to 5 digits, not to be within 0 to 65535.
			if (!int.TryParse(portGroup.Value, out _port))
			{
				return false;
			}

			Group serverGroup = match.Groups["server"];
			if (serverGroup is null)
			{
				return false;
			}

			_server = serverGroup.Value;

			return true;
		}

		/// <summary>
		/// Returns only the first comment, trimmed. A null input throws.
		/// </summary>
		public static string ExtractCommentContent(string xaml)
		{
			// Regex-Pattern für einen Kommentar mit inhalt
			string commentPattern = @"<!--(.*?)-->";

			// Suche nach allen Kommentaren im XAML-Text
			var commentMatches = Regex.Matches(xaml, commentPattern, RegexOptions.Singleline);

			// Extrahieren Sie den gefundenen Text aus den Matches
			foreach (Match commentMatch in commentMatches)
			{
				// Entfernen Sie die führenden und endenden Leerzeichen, sobald der erste gefunden wurde
				return commentMatch.Groups[1].Value.Trim();
			}

			// Wenn eine Kommentaranzahl von 0 gefunden wurde
			return string.Empty;
		}

		public static string RemoveComments(string xaml)
		{
			// Regex-Pattern für einen Kommentar mit inhalt
			string commentPattern = @"<!--.*?-->";

			// Entfernen Sie alle Kommentare aus dem XAML-Text
			return Regex.Replace(xaml, commentPattern, string.Empty, RegexOptions.Singleline);
		}
	}
}
