using UnityEngine;

// Platform queries.
public class RFPlatform
{
	// an Android tablet: a screen whose long side is 1024 pixels or more
	public static bool IsAndroidPad()
	{
		return Mathf.Max(Screen.width, Screen.height) >= 1024;
	}

	public static bool IsEditor()
	{
		return Application.isEditor;
	}
}
