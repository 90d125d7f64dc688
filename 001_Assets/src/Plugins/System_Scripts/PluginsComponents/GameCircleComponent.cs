/*
 * Bridges leaderboard and achievement calls to a Java class on Android. InicializePLuginComponent
 * registers the class and stores the instance, but readiness is set only when the Java side later
 * sends GameCircleInicialized to GameCircleReceiver. The static calls check IsPluginInicialized,
 * return false until then, and need instance to be set. On other platforms registration returns
 * true, but nothing here sets the ready flag.
 */
using UnityEngine;

public class GameCircleComponent : BaseComponentClass
{
	public static int PLUGIN_VERSION_CODE = 1;

	public static GameCircleComponent instance;

	public override bool InicializePLuginComponent() 
	{
		instance = this;
		// Only GameCircleReceiver sets this back to true, so a successful registration alone
		// leaves the component not ready.
		isPluginInicialized = false;
		
		if (Application.platform == RuntimePlatform.Android)
		{
			if(pluginSystemMainClass.CallStatic<bool> ("plugin_inicializeComponent", "com.dortador.pluginsystem.gamecirclecomponent.GameCircleComponentClass", gameObject.name, "GameCircleReceiver",  PLUGIN_VERSION_CODE))
			{
				componentClass = new AndroidJavaClass("com.dortador.pluginsystem.gamecirclecomponent.GameCircleComponentClass");
				// True means registered, not ready.
				return true;
			}
			return false;
		}
		//Nothing to inicialize
		return true;
	}

	/// <summary>
	/// Any other message is ignored and never clears the flag.
	/// </summary>
	public void GameCircleReceiver(string messageFromJava)
	{
		if (messageFromJava == "GameCircleInicialized")
		{
			isPluginInicialized = true;
		}

	}

	void Awake()
	{

	}

	void Start ()
	{
	
	}

	void Update ()
	{
	
	}
	
	//Show all achievements (if your app have any)
	public static bool ShowAchievementsWindow()
	{
		// Returns true when ready even on non-Android platforms, where nothing is shown.
		if (instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_showAchievements");
			}

			return true;
		}
		else
		{
			return false;
		}
	}
	
	//Show all leaderboards (if your app have any)
	public static bool ShowLeadersBoardWindow()
	{
		if (instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_showLeaderboards");
			}

			return true;
		}
		else
		{
			return false;
		}
	}
	
	//Submit score to leaderboard
	public static bool SubmitScore(int resultToSubmit, string leaderBoardname)
	{
		if (instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				// Java receives the score, a fixed 0 and the leaderboard name.
				instance.componentClass.CallStatic("plugin_submitScore", resultToSubmit, 0, leaderBoardname);
			}

			return true;
		}
		else
		{
			return false;
		}
		
	}
	
	//Unlock your app achievement
	public static bool UnlockAward(string awardName)
	{
		if (instance.IsPluginInicialized())
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				instance.componentClass.CallStatic("plugin_unlockAward", awardName);
			}

			return true;
		}
		else
		{
			return false;
		}
	}
}
