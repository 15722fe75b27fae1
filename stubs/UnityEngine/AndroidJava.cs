// Stand-in for Unity's Android Java bridge, answering as the Tapjoy Java side would: no ad or offer is ever
// ready; the tap-point balance lives in the TAPJOY_FILE file and changes only through award and spend.
using System;
using System.IO;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly string m_className;
		readonly bool m_isClass;

		internal AndroidJavaObject(string className, bool isClass)
		{
			m_className = className;
			m_isClass = isClass;
		}

		public void Call(string methodName, params object[] args)
		{
			TapjoyJavaSide.Call(m_className, false, methodName, args);
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return As<ReturnType>(TapjoyJavaSide.Call(m_className, false, methodName, args));
		}

		public void CallStatic(string methodName, params object[] args)
		{
			TapjoyJavaSide.Call(m_className, true, methodName, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return As<ReturnType>(TapjoyJavaSide.Call(m_className, true, methodName, args));
		}

		/// <summary>
		/// Only UnityPlayer.currentActivity gives an object; every other static field reads as
		/// default(FieldType), where Unity reads the Java field.
		/// </summary>
		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (m_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return As<FieldType>(new AndroidJavaObject("android.app.Activity", false));
			return default(FieldType);
		}

		static T As<T>(object value)
		{
			return value is T ? (T)value : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		/// <summary>
		/// Any class name is accepted here; Unity throws when the Java class cannot be found.
		/// </summary>
		public AndroidJavaClass(string className) : base(className, true)
		{
		}
	}

	public sealed class JavaVM
	{
		public static int AttachCurrentThread()
		{
			return 0;
		}
	}

	// The Java classes the game reaches, by class and method name. Unknown names answer null.
	static class TapjoyJavaSide
	{
		const string Connect = "com.tapjoy.TapjoyConnect";
		static bool s_connected;
		static bool s_pointsAnswered, s_spendDone, s_spendFailed;

		internal static object Call(string className, bool isStatic, string method, object[] args)
		{
			if (className != Connect)
				return null;
			if (isStatic)
			{
				if (method == "requestTapjoyConnect")
				{
					s_connected = true;
					s_pointsAnswered = s_spendDone = s_spendFailed = false;
				}
				else if (method == "getTapjoyConnectInstance" && s_connected)
					return new AndroidJavaObject(Connect, false);
				return null;
			}
			switch (method)
			{
				case "didReceiveFeaturedAppData":
				case "didReceiveDisplayAdData":
				case "didReceiveGetTapPointsDataFail":
					return false;
				case "didReceiveFeaturedAppDataFail":
				case "didReceiveDisplayAdDataFail":
					return true;
				case "showFeaturedAppFullScreenAd":
					Engine.Out.WriteLine("Tapjoy: no featured app to show");
					return null;
				case "showBannerAd":
					Engine.Out.WriteLine("Tapjoy: no banner ad to show");
					return null;
				case "showOffers":
					Engine.Out.WriteLine("Tapjoy: no offers to show");
					return null;
				case "getTapPoints":
					s_pointsAnswered = true;
					return null;
				case "didReceiveGetTapPointsData":
					return Take(ref s_pointsAnswered);
				case "getTapPointsTotal":
					return Balance();
				case "awardTapPoints":
				{
					int points = Points(args);
					SetBalance(Balance() + points);
					Engine.Out.WriteLine("Tapjoy: awarded " + points + " points, balance " + Balance());
					return null;
				}
				case "spendTapPoints":
				{
					int points = Points(args);
					if (points >= 0 && Balance() >= points)
					{
						SetBalance(Balance() - points);
						s_spendDone = true;
						Engine.Out.WriteLine("Tapjoy: spent " + points + " points, balance " + Balance());
					}
					else
					{
						s_spendFailed = true;
						Engine.Out.WriteLine("Tapjoy: cannot spend " + points + " points, balance " + Balance());
					}
					return null;
				}
				case "didReceiveSpendTapPointsData":
					return Take(ref s_spendDone);
				case "didReceiveSpendTapPointsDataFail":
					return Take(ref s_spendFailed);
				default:
					return null;
			}
		}

		// A poll answers true once per request.
		static bool Take(ref bool flag)
		{
			bool was = flag;
			flag = false;
			return was;
		}

		static int Points(object[] args)
		{
			return args != null && args.Length > 0 ? Convert.ToInt32(args[0]) : 0;
		}

		static string BalanceFile()
		{
			return Engine.FileBesidePrefs("TAPJOY_FILE", ".tapjoy");
		}

		static int Balance()
		{
			string path = BalanceFile();
			int balance;
			if (File.Exists(path) && int.TryParse(File.ReadAllText(path).Trim(), out balance))
				return balance;
			return 0;
		}

		static void SetBalance(int balance)
		{
			File.WriteAllText(BalanceFile(), balance + "\n");
		}
	}
}
