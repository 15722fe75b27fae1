/*
 * Bridges the game to the Tapjoy Android SDK through JNI. Awake picks the key pair and connects.
 * Featured-app, banner and point requests then start asynchronously, and each one sets a pending
 * flag. Update polls the SDK every frame for each pending flag's success or failure and caches the
 * point total. Banner placement is worked out in screen pixels from a fixed 640x100 size and an
 * alignment. Every entry point does nothing in the editor, because m_enabled gates all SDK access.
 */
using UnityEngine;

public class TapJoyInterface : MonoBehaviour
{
	public enum eBannerAlignment
	{
		TopLeft,
		TopCenter,
		TopRight,
		CenterLeft,
		Center,
		CenterRight,
		BottomLeft,
		BottomCenter,
		BottomRight
	}

	/// <summary>
	/// Minimum number of seconds between point-total requests sent by GetNumTapPoints.
	/// </summary>
	const float m_timeBetweenTapPointChecks = 5.0f;

	static string TAPJOY_APPID = null;

	static string TAPJOY_SECRET;

	static AndroidJavaClass m_tapjoyConnect;
	static AndroidJavaObject m_tapjoyConnectInstance;
	static AndroidJavaObject m_currentActivity;

	/// <summary>
	/// Static, so all instances share it; it is false in the editor, where no SDK call is made.
	/// </summary>
	static bool m_enabled;

	int m_bannerX;
	int m_bannerY;
	eBannerAlignment m_bannerAlign = eBannerAlignment.Center;
	bool m_enableBanner;

	bool m_openingFeaturedApp;
	bool m_openingBannerAdd;
	bool m_recievingTapPoints;
	bool m_spendingTapPoints;
	/// <summary>
	/// Starts at minus the interval, so any Time.time above zero passes the first throttle check.
	/// </summary>
	float m_lastTimeCheckedForPoints = -m_timeBetweenTapPointChecks;
	int m_numTapPoints;
	

	private  void Awake()
	{
		m_enabled = !RFPlatform.IsEditor();

		Init();
	}

	void Init()
	{
		if(!m_enabled)
		{
			return;
		}

		// Game.Instance must already exist when Awake runs, because the key pair chosen depends on
		// the HD flag.
		if(Game.Instance().GetIsHDVersion())
		{
			TAPJOY_APPID    = "YOUR_TAPJOY_APP_ID_HD";
			TAPJOY_SECRET   = "YOUR_TAPJOY_SECRET_HD";
		}
		else
		{
			TAPJOY_APPID    = "YOUR_TAPJOY_APP_ID";
			TAPJOY_SECRET   = "YOUR_TAPJOY_SECRET";
		}
		
		
		// Attaches this thread to the Java VM before the JNI calls below.
		JavaVM.AttachCurrentThread();

		AndroidJavaClass jc = new AndroidJavaClass("com.tapjoy.TapjoyLog");
		if (jc != null)
		{
			jc.CallStatic("enableLogging", true);
		}
		
		AndroidJavaClass jp = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		m_currentActivity = jp.GetStatic<AndroidJavaObject>("currentActivity");
		
		// JNI
		m_tapjoyConnect = new AndroidJavaClass("com.tapjoy.TapjoyConnect");
		// The connect request must come before getTapjoyConnectInstance, and every later SDK call
		// goes through that instance.
		m_tapjoyConnect.CallStatic("requestTapjoyConnect", m_currentActivity, TAPJOY_APPID, TAPJOY_SECRET);
		m_tapjoyConnectInstance = m_tapjoyConnect.CallStatic<AndroidJavaObject>("getTapjoyConnectInstance");
		m_tapjoyConnectInstance.Call("initVideoAd");
	}

	void Start()
	{
		if(!m_enabled)
		{
			return;
		}

		// m_enableBanner starts false, so MoveBannerAd parks the banner below the screen until
		// ShowBanner enables it.
		PositionBannerAd(eBannerAlignment.BottomCenter);
		// Sends a first request so Update can fill the cached point total.
		GetNumTapPoints();
	}

	// Update is called once per frame
	public void Update () 
	{
		if(!m_enabled)
		{
			return;
		}

		// Each pending flag is cleared on either success or failure, so a request is polled every
		// frame until one answer arrives.
		if(m_openingFeaturedApp)
		{
			if(m_tapjoyConnectInstance.Call<bool>("didReceiveFeaturedAppData"))
			{
				m_tapjoyConnectInstance.Call("showFeaturedAppFullScreenAd");
				m_openingFeaturedApp = false;
			}
			else if(m_tapjoyConnectInstance.Call<bool>("didReceiveFeaturedAppDataFail"))
			{
				Debug.Log("Failed to get featured app data");
				m_openingFeaturedApp = false;
			}
		}

		if(m_openingBannerAdd)
		{
			if(m_tapjoyConnectInstance.Call<bool>("didReceiveDisplayAdData"))
			{
				m_tapjoyConnectInstance.Call("showBannerAd");
				m_openingBannerAdd = false;
			}
			else if(m_tapjoyConnectInstance.Call<bool>("didReceiveDisplayAdDataFail"))
			{
				Debug.Log("Failed to get ad to display");
				m_openingBannerAdd = false;
			}
		}

		if(m_recievingTapPoints)
		{
			if(m_tapjoyConnectInstance.Call<bool>("didReceiveGetTapPointsData"))
			{
				m_numTapPoints = m_tapjoyConnectInstance.Call<int>("getTapPointsTotal");

				m_recievingTapPoints = false;
			}
			else if(m_tapjoyConnectInstance.Call<bool>("didReceiveGetTapPointsDataFail"))
			{
				Debug.Log("Failed to recieve tap points data");
				m_recievingTapPoints = false;
			}
		}

		// NotifySpentPoints runs on both outcomes, but only success refreshes the cached total.
		if(m_spendingTapPoints)
		{
			if(m_tapjoyConnectInstance.Call<bool>("didReceiveSpendTapPointsData"))
			{
				m_numTapPoints = m_tapjoyConnectInstance.Call<int>("getTapPointsTotal");
				Debug.Log("Go tap points status after spending it.");

				TJVirtualGoodsBinding.NotifySpentPoints();

				m_spendingTapPoints = false;
			}
			else if(m_tapjoyConnectInstance.Call<bool>("didReceiveSpendTapPointsDataFail"))
			{
				Debug.Log("Failed to recieve spent tap points data");

				TJVirtualGoodsBinding.NotifySpentPoints();

				m_spendingTapPoints = false;
			}
		}
	}

	public void ShowTapJoyPointOffers()
	{
		if(!m_enabled)
		{
			return;
		}

		m_tapjoyConnectInstance.Call("showOffers");
	}

	public void ShowFeaturedApp()
	{
		if(!m_enabled)
		{
			return;
		}

		if(Game.Instance().GetPurchasesManager().HasNormalPack())
		{
			return;
		}

		m_tapjoyConnectInstance.Call("getFeaturedApp");
		m_openingFeaturedApp = true;
	}

	void DisplayBannerAd()
	{
		if(!m_enabled)
		{
			return;
		}

		if(Game.Instance().GetPurchasesManager().HasNormalPack())
		{
			return;
		}

		m_tapjoyConnectInstance.Call("getDisplayAd");
		m_openingBannerAdd = true;
	}

	public bool IsSpendingPoints()
	{
		return m_spendingTapPoints;
	}

	public int GetNumTapPoints()
	{
		if(!m_enabled)
		{
			return 0;
		}

		// While a spend is pending, the cached total is returned and no new request is sent.
		if(IsSpendingPoints())
		{
			return m_numTapPoints;
		}

		// Not refreshing virtual goods more than once every 5 seconds
		if(Time.time - m_timeBetweenTapPointChecks > m_lastTimeCheckedForPoints)
		{
			// Example: the last check was at 10 s and it is now 15.2 s, so 10.2 > 10 and a request
			// goes out; at 14.9 s none would. The answer arrives later through Update, so this
			// call still returns the older total.
			m_tapjoyConnectInstance.Call("getTapPoints");
			m_lastTimeCheckedForPoints = Time.time;

			m_recievingTapPoints = true;
		}

		return m_numTapPoints;
	}

	public void SpendTapPoints(int points)
	{
		Debug.Log("spend " + points + " points");

		if(!m_enabled)
		{
			return;
		}

		m_tapjoyConnectInstance.Call("spendTapPoints", points);
		// The pending flag lets Update pick up the new total and makes GetNumTapPoints skip
		// requests in the meantime.
		m_spendingTapPoints = true;
	}

	public void AwardTapPoints(int points)
	{
		if(!m_enabled)
		{
			return;
		}

		m_tapjoyConnectInstance.Call("awardTapPoints", points);
	}

	int GetAdWidth()
	{
		if(!m_enabled)
		{
			return 0;
		}

		// Always ends up returning a width of 640 pixels.
		int width = 320;

		width = 640;
		return width;
	}

	int GetAdHeight()
	{
		if(!m_enabled)
		{
			return 0;
		}

		int height = 50;

		// The height works out to 100 pixels.
		height = height * 2;
		return height;
	}

	void EnableBannerAd(bool b)
	{
		if(!m_enabled)
		{
			return;
		}

		if(Game.Instance().GetPurchasesManager().HasNormalPack())
		{
			return;
		}

		// Must be stored before MoveBannerAd runs, because MoveBannerAd reads it to decide whether
		// to hide the banner.
		m_enableBanner = b;
		if(m_enableBanner)
		{
			PositionBannerAd(m_bannerAlign);
		}
		else
		{
			// With m_enableBanner false, MoveBannerAd replaces y with Screen.height, which puts
			// the banner just below the visible screen.
			MoveBannerAd(0,0);
			m_tapjoyConnectInstance.Call("syncAdLocation");
		}
	}

	public void PositionBannerAd(eBannerAlignment align)
	{
		if(!m_enabled)
		{
			return;
		}

		m_bannerAlign = align;

		int width  = GetAdWidth();
		int height = GetAdHeight();

		// Integer division. Offsets are measured from the top-left with y growing downward, since
		// TopLeft maps to (0,0).
		int widget_half_width  = width / 2;
		int widget_half_height = height / 2;

		int screen_half_width  = Screen.width / 2;
		int screen_half_height = Screen.height / 2;

		m_bannerX = 0;
		m_bannerY = 0;
		switch( m_bannerAlign )
		{
			case eBannerAlignment.TopLeft:
			{
				m_bannerX = 0;
				m_bannerY = 0;
			}
			break;
			case eBannerAlignment.TopRight:
			{
				m_bannerX = Screen.width - width;
				m_bannerY = 0;
			}
			break;

			case eBannerAlignment.TopCenter:
			{
				m_bannerX = screen_half_width - widget_half_width;
				m_bannerY = 0;
			}
			break;

			case eBannerAlignment.CenterLeft:
			{
				m_bannerX = 0;
				m_bannerY = screen_half_height - widget_half_height;
			}
			break;

			case eBannerAlignment.Center:
			{
				m_bannerX = screen_half_width - widget_half_width;
				m_bannerY = screen_half_height - widget_half_height;
			}
			break;

			case eBannerAlignment.CenterRight:
			{
				m_bannerX = Screen.width - width;
				m_bannerY = screen_half_height - widget_half_height;
			}
			break;

			case eBannerAlignment.BottomLeft:
			{
				m_bannerX = 0;
				m_bannerY = Screen.height - height;
			}
			break;

			// Example: on a 1280x720 screen, x = 640 - 320 = 320 and y = 720 - 100 = 620.
			case eBannerAlignment.BottomCenter:
			{
				m_bannerX = screen_half_width - widget_half_width;
				m_bannerY = Screen.height - height;
			}
			break;

			case eBannerAlignment.BottomRight:
			{
				m_bannerX = Screen.width - width;
				m_bannerY = Screen.height - height;
			}
			break;
		}

		MoveBannerAd(m_bannerX, m_bannerY);
	}

	void MoveBannerAd(int x, int y)
	{
		if(!m_enabled)
		{
			return;
		}

		// A disabled banner keeps its x but is placed at a y equal to the screen height.
		if( !m_enableBanner )
		{
			y = Screen.height;
		}
		m_tapjoyConnectInstance.Call("setBannerAdPosition", x, y);
	}
	
	public void ShowBanner(bool b)
	{
		// For pack owners b is forced to false, so DisplayBannerAd is never reached.
		if(Game.Instance().GetPurchasesManager().HasNormalPack())
		{
			b = false;
		}

		Debug.Log(string.Format("GalaxySelection: ShowBanner {0}", b));

		EnableBannerAd(b);
		if(b)
		{
			DisplayBannerAd();
		}
	}
}
