/**
 * Stand-in for the Google Mobile Ads Unity plug-in (not Google's code): an ad service is not rebuilt here.
 * LoadAd loads a blank ad at once (nothing is fetched); showing, hiding and closing print what they do.
 */
using System;

namespace GoogleMobileAds.Api {

	public enum AdSize { SmartBanner }
	public enum AdPosition { Bottom }
	public enum Gender { Unknown }

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message;
	}

	/** What is asked for does not matter to a blank ad. */
	public class AdRequest {
		public const string TestDeviceSimulator = "SIMULATOR";

		public class Builder {
			public Builder AddTestDevice(string deviceId) { return this; }
			public Builder AddKeyword(string keyword) { return this; }
			public Builder SetGender(Gender gender) { return this; }
			public Builder SetBirthday(DateTime birthday) { return this; }
			public Builder TagForChildDirectedTreatment(bool tag) { return this; }
			public Builder AddExtra(string key, string value) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	/** The events that both kinds of ad raise. */
	public class Ad {
		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		protected bool loaded;

		public void LoadAd(AdRequest request) {
			loaded = true;
			AdLoaded?.Invoke(this, EventArgs.Empty);
		}

		protected void close() {
			AdOpened?.Invoke(this, EventArgs.Empty);
			AdClosing?.Invoke(this, EventArgs.Empty);
			AdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class BannerView : Ad {
		bool shown, destroyed;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

		public void Show() { setShown(true); }
		public void Hide() { setShown(false); }

		public void Destroy() {
			destroyed = true;
			Console.WriteLine("banner destroyed");
		}

		void setShown(bool value) {
			if(destroyed || !loaded || shown == value) return;
			shown = value;
			Console.WriteLine(value ? "banner shown" : "banner hidden");
		}
	}

	public class InterstitialAd : Ad {
		public InterstitialAd(string adUnitId) { }

		public bool IsLoaded() { return loaded; }

		/** The blank ad closes at once. */
		public void Show() {
			if(!loaded) return;
			loaded = false;
			Console.WriteLine("interstitial shown");
			close();
		}
	}
}
