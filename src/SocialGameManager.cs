using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Ads and sharing, through the outside services.
/// </summary>
public class SocialGameManager : MonoBehaviour {

	public static SocialGameManager instance;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Shows an ad; onClose gets the ad network's answer: "Finished", "Skipped" or "Failed".
	/// </summary>
	public void ShowAds(Action<string> onClose) {
		Services.Ads.Show(onClose);
	}

	/// <summary>
	/// Shares a screenshot of the screen; ends when the share has completed.
	/// </summary>
	public IEnumerator OnClickShare() {
		bool done = false;
		Services.Share.ShareScreenshot(string.Empty, () => done = true);
		while (!done) {
			yield return null;
		}
	}
}
