// Plain stand-in for the ad network, a host that is not rebuilt: there is no network here, so a show request answers
// "Failed" unless a test set TestAnswer (e.g. "Finished", "Skipped").
using System;
using UnityEngine;

namespace Services
{
	public static class Ads
	{
		public static string TestAnswer;
		// How many shows were asked for, so that a test can tell an ad was requested.
		public static int Shown;

		static Ads()
		{
			Engine.OnReset += () => { TestAnswer = null; Shown = 0; };
		}

		// The answer comes back through onResult at once.
		public static void Show(Action<string> onResult)
		{
			Shown++;
			string answer = TestAnswer ?? "Failed";
			if (onResult == null) return;
			try
			{
				onResult(answer);
			}
			catch (Exception e)
			{
				Engine.LogException(e);
			}
		}
	}
}
