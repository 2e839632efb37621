// Plain stand-in for the screenshot-sharing service, a host that is not rebuilt: there is nothing to share to, so a
// request just completes.
using System;
using UnityEngine;

namespace Services
{
	public static class Share
	{
		public static void ShareScreenshot(string text, Action onDone)
		{
			if (onDone == null) return;
			try
			{
				onDone();
			}
			catch (Exception e)
			{
				Engine.LogException(e);
			}
		}
	}
}
