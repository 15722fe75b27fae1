/*
 * Wraps the OpenFeint facade for the dashboard, in-game notifications, achievements and
 * leaderboard scores. One component instance is kept across scene loads, while the facade is a
 * static created lazily by Instance through Init. The member methods call the facade directly, so
 * Instance or Init must run before any of them.
 */
using UnityEngine;


public class OpenFeintControllerBasic : MonoBehaviour {
		private	const string appName = "Inertia: Escape Velocity";
		private	const string key	= "YOUR_OPENFEINT_PRODUCT_KEY";
		private	const string secret	= "YOUR_OPENFEINT_PRODUCT_SECRET";
		private	const string id		= "YOUR_OPENFEINT_APP_ID";
	
	private static OpenFeintControllerBasic instance;
	
		
		private static OpenFeintFacade openFeint = null;
		
		private void  Awake (){
		// The first instance to wake survives scene loads, and any later copy destroys its whole
		// GameObject.
		if (instance == null)
	{
		instance = this;
		DontDestroyOnLoad(this);
	}
	        else
	{
        		Destroy(this.gameObject);
	}

		
		}
		
		
		
		/// <summary>
		/// The first call creates the facade. The return value is whichever component has already
		/// woken, or null if none has.
		/// </summary>
		public static OpenFeintControllerBasic Instance(){
		
		
		if (openFeint == null)
			Init();
	
		return instance;
	}
		
		public void  OpenDashboard (){
		
			if(!openFeint.isInitialized())
					return;
			
			openFeint.OpenDashboard();
		
	}
		
    public void InGameNotification(string notification)
    {
        openFeint.InGameNotification(notification, string.Empty);
    }
		
		public void  UnlockAchievement ( int achievementID  ){
		
				openFeint.UnlockAchievement(achievementID);
		
		
		}
		
		public bool  IsAchievementUnlocked ( int achievementID  ){
				
				// The facade takes the achievement ID as a string here, so the number is
				// converted.
				return openFeint.IsAchievementUnlocked(string.Empty + achievementID);
		
		}
		
		public void  SubmitHighScore ( long highscore, string displayText,string leaderBoardId, bool silent  ){
						
			openFeint. SubmitHighScore(highscore, displayText, leaderBoardId, silent);
			
		}
		
		public static void  Init (){
			//	Class initialization
			
			openFeint = new OpenFeintFacade();
			
				// Native initialisation is skipped in the editor and when the user is already
				// logged in or the facade is already initialised.
				if(!Application.isEditor && !openFeint.isUserLoggedIn() && !openFeint.isInitialized()){
			Debug.Log("---- INIT OpenFeint ----");
					openFeint.Init(appName,key,secret,id,1);
	
				}
	}
	
	
}
