using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class GoogleAdScript : MonoBehaviour
{
	/** バナーオブジェクト */
	private BannerView bannerView;
	/** インタースティシャルオブジェクト */
	private InterstitialAd interstitial;
	/** ソシャルのリクエストフラグ */
	public static bool isRequestAd = false;
	/** 表示・非表示フラグ */
	public static bool isRequestShow;
	/** ソシャルの表示通知フラグ */
	public static bool isShowInterstitial;

	/** Awake */
	private void Awake()
	{
		//　ソシャルをリクエスト
		RequestInterstitial();
	}

	/** Update */
	private void Update() {

		// true時、バナーをリクエスト
		if(isRequestAd){
			RequestBanner();
		}
		
		// 表示
		if(bannerView != null){
			
			if(isRequestShow){
				bannerView.Show();
			}else{
				// 非表示に切り替え
				bannerView.Hide();
			}
		}
		
		// true時、ソシャルを表示
		if(isShowInterstitial){
			ShowInterstitial();
		}
	}

	/**　バナーのリクエスト*/
	private void RequestBanner()
	{
		if(bannerView != null){
			return;
		}
		
		#if UNITY_ANDROID
		string adUnitId = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
		#else
		string adUnitId = "YOUR_IOS_BANNER_AD_UNIT_ID";
		#endif
		
		bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
		
		bannerView.AdLoaded += this.HandleAdLoaded;
		bannerView.AdFailedToLoad += this.HandleAdFailedToLoad;
		bannerView.AdOpened += this.HandleAdOpened;
		bannerView.AdClosing += this.HandleAdClosing;
		bannerView.AdClosed += this.HandleAdClosed;
		bannerView.AdLeftApplication += this.HandleAdLeftApplication;
		bannerView.LoadAd(createAdRequest());
	}
	
	/**　ソシャル用のリクエスト*/
	private void RequestInterstitial()
	{
		#if UNITY_ANDROID
		string adUnitId = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
		#else
		string adUnitId = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
		#endif
		interstitial = new InterstitialAd(adUnitId);
		
		interstitial.AdLoaded += this.HandleInterstitialLoaded;
		interstitial.AdFailedToLoad += this.HandleInterstitialFailedToLoad;
		interstitial.AdOpened += this.HandleInterstitialOpened;
		interstitial.AdClosing += this.HandleInterstitialClosing;
		interstitial.AdClosed += this.HandleInterstitialClosed;
		interstitial.AdLeftApplication += this.HandleInterstitialLeftApplication;
		interstitial.LoadAd(createAdRequest());
	}
	
	// AdRequestを作る
	private AdRequest createAdRequest()
	{
		return new AdRequest.Builder()
			.AddTestDevice(AdRequest.TestDeviceSimulator)
				.AddTestDevice("DeviceID")
				.AddKeyword("game")
				.SetGender(Gender.Unknown)
				.SetBirthday(new DateTime(1985, 1, 1))
				.TagForChildDirectedTreatment(false)
				.AddExtra("color_bg", "9B30FF")
				.Build();
	}
	
	/**　ソシャルの表示*/
	private void ShowInterstitial()
	{
		isShowInterstitial = false;
		
		if (interstitial.IsLoaded()) {
			if(bannerView != null){
				// バナーを破棄
				bannerView.Destroy();
				bannerView = null;
			}
			interstitial.Show();
			
		} else {
			MonoBehaviour.print("Interstitial is not ready yet.");
			
			// 再度、ソシャルをリクエスト
			RequestInterstitial();
		}
	}
	
	//----------------------------
	// バナー処理
	//----------------------------
	
	// バナー読み込み通知
	public void HandleAdLoaded(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdLoaded event received.");
	}
	
	// バナー読み込み失敗通知
	public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print("HandleFailedToReceiveAd event received with message: "
		                    + args.Message);
	}
	
	// Banner表示通知（バナーがクリックされた時）
	public void HandleAdOpened(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdOpened event received");
	}

	// AdClosing
	void HandleAdClosing (object sender, System.EventArgs e)
	{
		MonoBehaviour.print ("HandleAdClosing event received");
	}
	
	// バナー閉じる通知
	public void HandleAdClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdClosed event received");
	}

	// バナー起動通知
	public void HandleAdLeftApplication(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleAdLeftApplication event received");
	}
	
	//----------------------------
	// ソシャル処理
	//----------------------------
	
	// ソシャル読み込み通知
	public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialLoaded event received.");
	}
	
	// ソシャル読み込み失敗通知
	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialFailedToLoad event received with message: "
		                    + args.Message);
	}
	
	// ソシャル表示通知（ソシャルがクリックされた時）
	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialOpened event received");
	}

	// HandleInterstitialClosing
	void HandleInterstitialClosing (object sender, System.EventArgs e)
	{
		MonoBehaviour.print ("HandleInterstitialClosing event received");
	}
	
	// ソシャル閉じる通知
	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialClosed event received");
		
		// バナー表示用のフラグをtrueにする
		isRequestAd = true;
		
		// 再度、ソシャルをリクエスト
		RequestInterstitial();
	}
	
	// ソシャル起動通知
	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{
		MonoBehaviour.print("HandleInterstitialLeftApplication event received");
	}
	
}
