using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SiMon_Common.Utility
{
	public static class FileNameSanitizer
	{
		/// <summary>
		/// Filled once in the static constructor from the platform's invalid file name characters,
		/// so the result differs between Windows and Unix.
		/// </summary>
		private static readonly HashSet<char> _ForbiddenFileNameChars;

		/// <summary>
		/// Sanitises an input by removing all forbidden characters and replacing whitespace with '_' (underline).
		/// It also removes all leading/trailing whitespaces.
		/// </summary>
		/// <param name="input"></param>
		/// <returns></returns>
		public static string Sanitize(string input)
		{
			var sb = new StringBuilder();
			// remove leading and trailing whitespace
			var trimmedInput = input.Trim();

			for (int i = 0; i < trimmedInput.Length; i++)
			{
				var character = trimmedInput[i];

				if (_ForbiddenFileNameChars.Contains(character))
				{
					// remove forbidden character
					continue;
				}

				if (char.IsWhiteSpace(character))
				{
					sb.Append('_');
				}
				else sb.Append(character);
			}

			return sb.ToString();
		}

		static FileNameSanitizer()
		{
			var set = new HashSet<char>();
			foreach (var item in Path.GetInvalidFileNameChars()) set.Add(item);

			_ForbiddenFileNameChars = set;
		}
	}
}
