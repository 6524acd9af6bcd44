/*
 * Connects to Google Play Games and reports scores and achievements through Unity's Social API.
 * Start configures and activates the platform with saved games enabled, then signs in. A
 * successful sign-in immediately loads cloud progress through PlayGamesCloudSaver. The static post
 * and unlock methods can be called from anywhere, and most return without reporting when the user
 * isn't signed in.
 */
using UnityEngine;

public class PlayGamesActivator : MonoBehaviour
{
	void Start ()
	{
		// Setup is skipped when a user is already signed in, so returning to this scene doesn't
		// activate the platform again.
		if (!Social.localUser.authenticated) {
			// Saved games are enabled so the cloud load started after sign-in can open its save
			// file.
			GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder ()
					.EnableSavedGames ().Build ();
			GooglePlayGames.PlayGamesPlatform.InitializeInstance (config);
			GooglePlayGames.PlayGamesPlatform.Activate ();
			Authentificate2PlayServ ();
		}
	}
	public static void Authentificate2PlayServ()
	{
		// authenticate user:
		Social.localUser.Authenticate (
				(bool success) => {
			// Cloud progress is loaded only after a successful sign-in; a failure just logs.
			if (success) {
				Debug.Log ("Google Play Services Auth success");
				PlayGamesCloudSaver.Instance.LoadFromCloud();
			} else {
				Debug.Log ("Google Play Services Auth failed");
			}
		});
	}

	public static void postDistanceScore (int distance, LevelType type)
	{

		// The log line runs even when signed out; only the reporting depends on authentication.
		Debug.Log ("Posting distance : " + type.ToString () + ":" + distance.ToString ());

		if (Social.localUser.authenticated) {
			string codeName;
			if (type == LevelType.Halloween) {
				codeName = "LEADERBOARD_DISTANCE_HALLOWEEN_ID";
			} else if (type == LevelType.Winter) {
				codeName = "LEADERBOARD_DISTANCE_WINTER_ID";
			} else if (type == LevelType.Train) {
				codeName = "LEADERBOARD_DISTANCE_TRAIN_ID";
			} else if (type == LevelType.Asteroids) {
				codeName = "LEADERBOARD_DISTANCE_ASTEROIDS_ID";
			} else {
				codeName = "LEADERBOARD_DISTANCE_CITY_ID";
			}
			// The result only produces a log line on failure, and nothing is retried.
			Social.ReportScore (distance, codeName, (bool success) => {
			if (!success) {
				Debug.Log ("Distance Score post failed");
			}
			});
			// Distance achievements are checked on every post, not only on new records.
			unlockDistanceAchivement (distance);
		}
	}
	
	public static void postEnergyScore (int energy)
	{
		if (Social.localUser.authenticated) {
			Social.ReportScore (energy, "LEADERBOARD_ENERGY_ID", (bool success) => {
			if (!success) {
				Debug.Log ("Energy Score post failed");
			}
			});
		}

	}
	
	public static void postMoneyScore (int money)
	{
		if (Social.localUser.authenticated) {
			Social.ReportScore (money, "LEADERBOARD_MONEY_ID", (bool success) => {
			if (!success) {
				Debug.Log ("Money Score post failed");
			}
			});
			
			// A post of 1000 or more also unlocks the rich-man achievement.
			if (money >= 1000) {
				unlockRichMan ();
			}
		}
	}
	
	public void showLeaderboard ()
	{
		// Exceptions from the UI call are caught and only logged.
		try {
			Social.ShowLeaderboardUI ();
		} catch {
			Debug.Log ("Unable to show achievements");
		}
	}

	public void showAchivements ()
	{
		try {
			Social.ShowAchievementsUI ();
		} catch {
			Debug.Log ("Unable to show achievements");
		}
	}
	//distance archivements logical
	private static void unlockDistanceAchivement (int distance)
	{

		// The thresholds are cumulative, so a distance of 300 reports the 50, 100 and 250
		// achievements. Reporting 100 percent completes each one, and the reports are sent again
		// on every call.
		if (Social.localUser.authenticated) {
			// 50 metres bar
			if (distance >= 50) {
				Social.ReportProgress ("ACHIEVEMENT_DISTANCE_50_ID", 100.0f, (bool success) => {});
			}

			// 100 metres bar
			if (distance >= 100) {
				Social.ReportProgress ("ACHIEVEMENT_DISTANCE_100_ID", 100.0f, (bool success) => {});
			}

			// 250 metres bar
			if (distance >= 250) {
				Social.ReportProgress ("ACHIEVEMENT_DISTANCE_250_ID", 100.0f, (bool success) => {});
			}

			// 500 metres bar
			if (distance >= 500) {
				Social.ReportProgress ("ACHIEVEMENT_DISTANCE_500_ID", 100.0f, (bool success) => {});
			}

			// 1km bar
			if (distance >= 1000) {
				Social.ReportProgress ("ACHIEVEMENT_DISTANCE_1000_ID", 100.0f, (bool success) => {});
			}
		}
	}
	//Archivements distance part end
	public static void unlockWinterCity ()
	{
		Social.ReportProgress ("ACHIEVEMENT_WINTER_CITY_ID", 100.0f, (bool success) => {});
	}

	public static void unlockHalloweenPark ()
	{
		if (Social.localUser.authenticated) {
			Social.ReportProgress ("ACHIEVEMENT_HALLOWEEN_PARK_ID", 100.0f, (bool success) => {});
		}
	}

	public static void unlockTrain ()
	{
		if (Social.localUser.authenticated) {
			Social.ReportProgress ("ACHIEVEMENT_TRAIN_ID", 100.0f, (bool success) => {});
		}
	}

    public static void unlockSpaceAsteroids ()
	{
		if (Social.localUser.authenticated) {
			Social.ReportProgress ("ACHIEVEMENT_SPACE_ASTEROIDS_ID", 100.0f, (bool success) => {});
		}
	}

	public static void unlockAllStaff ()
	{
		if (Social.localUser.authenticated) {
			Social.ReportProgress ("ACHIEVEMENT_ALL_STAFF_ID", 100.0f, (bool success) => {});
		}
	}

	private static void unlockRichMan ()
	{
		if (Social.localUser.authenticated) {
			Social.ReportProgress ("ACHIEVEMENT_RICH_MAN_ID", 100.0f, (bool success) => {});
		}
	}

	public static void unlockSkipNLO ()
	{
		Debug.Log ("Clever Cat archivement unlocked!");
		if (Social.localUser.authenticated) {
			Social.ReportProgress ("ACHIEVEMENT_SKIP_NLO_ID", 100.0f, (bool success) => {});
		}
	}

    public static void unlockFlewOver ()
	{
		if (Social.localUser.authenticated) {
			Social.ReportProgress ("ACHIEVEMENT_FLEW_OVER_ID", 100.0f, (bool success) => {});
		}
	}

	public static void unlockGoneWithUFO ()
	{
		if (Social.localUser.authenticated) {
			Social.ReportProgress ("ACHIEVEMENT_GONE_WITH_UFO_ID", 100.0f, (bool success) => {});
		}
	}

	public static void unlockEnemyWins ()
	{
		if (Social.localUser.authenticated) {
			Social.ReportProgress ("ACHIEVEMENT_ENEMY_WINS_ID", 100.0f, (bool success) => {});
		}
	}

	public static void unlockSoldierOfFortune ()
	{
		if (Social.localUser.authenticated) {
			Social.ReportProgress ("ACHIEVEMENT_SOLDIER_OF_FORTUNE_ID", 100.0f, (bool success) => {});
		}
	}


}
