/*
 * Passes a string's characters one at a time to a caller-supplied setter, pausing a random delay
 * after each one to imitate typing.
 */
using System;
using System.Threading.Tasks;

namespace SiMon_Common.Utility
{
	public static class HumanUIWriter
	{
		private static readonly Random _Random = new Random();

		/// <summary>
		/// Returns milliseconds; for Medium with random 0.5, (int)(0.5*100)+150 gives 200, and its
		/// range is 150 to 249.
		/// </summary>
		private static int GetTypingSpeed(HumanTypingSpeed speed)
		{
			double random;
			// Calls to Random are locked because several writes may run concurrently.
			lock (_Random)
			{
				random = _Random.NextDouble();
			}
			return speed switch
			{
				HumanTypingSpeed.Slow => (int)(random * 150) + 250,
				HumanTypingSpeed.Medium => (int)(random * 100) + 150,
				HumanTypingSpeed.Fast => (int)(random * 60) + 60,
				HumanTypingSpeed.ExtraFast => (int)(random * 20) + 30,
				HumanTypingSpeed.AlmostInstant => (int)(random * 15) + 10,
				HumanTypingSpeed.HyperDriveSpeed => (int)(random * 10) + 5,
				_ => 100,
			};
		}

		public static async Task WriteHumanCharacters(Action<char> setter, string content, HumanTypingSpeed speed = HumanTypingSpeed.Medium)
		{
			// The setter runs on a pool thread; empty content finishes at once.
			await Task.Run(async () =>
			{
				for (int i = 0; i < content.Length; i++)
				{
					setter(content[i]);

					await Task.Delay(GetTypingSpeed(speed));
				}
			});
		}
	}
}
