/*
 * Syncs game progress with a Google Play Games saved game named current_save_game, stored as a
 * single UTF-8 string. Loading and saving both open the file and share SavedGameOpened, which
 * reads or commits depending on m_saving, so whichever of LoadFromCloud or SaveToCloud ran last
 * decides the branch. Loaded data only adds to local progress: opened levels are opened locally,
 * and high scores replace local ones only when they are higher.
 */
using GooglePlayGames.BasicApi.SavedGame;
using System;
using GooglePlayGames;
using UnityEngine;
using GooglePlayGames.BasicApi;
using System.Text;

public class PlayGamesCloudSaver
{
	/// <summary>
	/// Lazily created singleton; it is not a MonoBehaviour, so it lives outside any scene.
	/// </summary>
	private static PlayGamesCloudSaver _instance;
	/// <summary>
	/// True after SaveToCloud and false after LoadFromCloud; it is read when the open callback
	/// arrives.
	/// </summary>
	private bool m_saving;
	private static string m_saveName = "current_save_game";
	/// <summary>
	/// The serialized progress is 100 characters of '0' or '1', one per level index, followed by
	/// five six-digit zero-padded high scores for City, Halloween, Winter, Train and Asteroids, 130
	/// characters in all.
	/// </summary>
	private string m_saveData;

	public static PlayGamesCloudSaver Instance {
		get {
			if (_instance == null) {
				_instance = new PlayGamesCloudSaver ();
			}
			return _instance;
		}
	}

	private bool Authenticated {
		get { 
			return Social.Active.localUser.authenticated; 
		}	
	}

	private void ProcessCloudData (byte[] cloudData)
	{
		// A null payload is logged and skipped, and nothing is merged.
		if (cloudData == null) {
			Debug.Log ("No data saved to the cloud yet...");
			return;
		}

		Debug.Log ("Decoding cloud data from bytes.");
		string progress = FromBytes (cloudData);

		Debug.Log ("Merging with existing game progress.");
		MergeWith (progress);
	}

	// public methods

	public void LoadFromCloud ()
	{
		Debug.Log ("Loading game progress from the cloud.");
		// enable saving and load from cloud
		m_saving = false;
		// Open the file to get the cloud data
		((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution (
				m_saveName,
				GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime,
				SavedGameOpened);
	}
	
	public void SaveToCloud ()
	{
		if (Authenticated) {
			Debug.Log ("Saving progress to the cloud... filename: " + m_saveName);
			// enable saving and load from cloud
			m_saving = true;
			//Convert current in-game progress to cloud data
			SerializeSaveData();

			// Open the file to get the cloud data
			((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution (
			m_saveName,
			GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime,
			SavedGameOpened);
		} else {
			Debug.Log ("Not authenticated!");
		}
	}

	// internal methods

	private void SavedGameOpened (SavedGameRequestStatus status, ISavedGameMetadata game)
	{		 
		if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success) {
			if (m_saving) {
				// Handle saving to the cloud
				byte[] savedData = ToBytes ();
				SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder ();
				// An empty metadata update is committed, so only the data bytes change.
				SavedGameMetadataUpdate updatedMetadata = builder.Build ();
				((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate (game, updatedMetadata, savedData, SavedGameWritten);
			} else {
				// Handle reading from the cloud
				((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData (game, SavedGameLoaded);
			}
		} else {
			Debug.LogWarning ("Error opening game: " + status);
		}
	}

	void SavedGameLoaded (SavedGameRequestStatus status, byte[] data)
	{
		if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success) {
			// handle processing the byte array data
			Debug.Log ("SaveGameLoaded, success=" + status);
			ProcessCloudData (data);
		} else {
			Debug.LogWarning ("Error reading game: " + status);
		}
	}

	void SavedGameWritten (SavedGameRequestStatus status, ISavedGameMetadata game)
	{
		if (status == GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.Success) {
			// handle reading or writing of saved game.
			Debug.Log ("Game " + game.Description + " written");
		} else {
			Debug.LogWarning ("Error saving game: " + status);
		}
	}

	private void MergeWith (string other)
	{
		// An empty string leaves m_saveData and local progress untouched.
		if (other != string.Empty) {
			m_saveData = other;
			DeserializeSaveData ();
		} else {
			Debug.Log ("Loaded save string doesn't have any content");
		}		
	}

	private byte[] ToBytes ()
	{
		byte[] data = System.Text.Encoding.UTF8.GetBytes (m_saveData);
		return data;
	}

	private string FromBytes (byte[] bytes)
	{
		string data = System.Text.Encoding.UTF8.GetString (bytes);
		return data;
	}

	private void DeserializeSaveData(){
		for (int i = 0; i < 100; i++) {
			// Each '1' opens that level index locally, while a '0' never closes one, so the merge
			// cannot lose local progress.
			if ("1".Equals(m_saveData.Substring(i, 1))) {
				Opener.openAccessLevel(i);
			}
		}
		LevelLocker.RefreshLevelLockers();
		//level open data parsed, now handle highscores
		parseHighScores(100, LevelType.City);
		parseHighScores(106, LevelType.Halloween);
		parseHighScores(112, LevelType.Winter);
		parseHighScores(118, LevelType.Train);
		parseHighScores(124, LevelType.Asteroids);

    }

	private void parseHighScores(int startPos, LevelType levelType){
		int value;
		string scoreName = ScoreHandler.getScoreName(levelType);
		// For example, if the six characters at startPos 100 are "004210", they parse to 4210,
		// which is saved only if it is larger than the local City high score; unparsable text is
		// logged and ignored.
		if (int.TryParse (m_saveData.Substring (startPos, 6), out value)) {
			int dValue = ScoreHandler.getHighScoreFromDB (levelType);
			if (value > dValue) {
				ScoreHandler.saveVal (scoreName, value);
			}
		} else {
			Debug.LogWarning ("Corrupted save data");
		}
	}

	private string SerializeSaveData(){
		//level open data serialization
		m_saveData = string.Empty;
		for (int i = 0; i < 100; i++) {
			if (Opener.isOpened(i)){
				m_saveData = m_saveData + "1";
			}else{
				m_saveData = m_saveData + "0";
			}
		}
		//highScore serialization
		int cityMaxPoints = ScoreHandler.getHighScoreFromDB (LevelType.City);
		int halloweenMaxPoints = ScoreHandler.getHighScoreFromDB (LevelType.Halloween);
		int winterMaxPoints = ScoreHandler.getHighScoreFromDB (LevelType.Winter);
		int trainMaxPoints = ScoreHandler.getHighScoreFromDB (LevelType.Train);
		int asteroidsMaxPoints = ScoreHandler.getHighScoreFromDB (LevelType.Asteroids);
        // Each score is padded to six digits, so 4210 becomes 004210. Parsing depends on every
        // score fitting in six digits to keep the fixed offsets aligned.
        m_saveData = m_saveData + cityMaxPoints.ToString ().PadLeft (6, '0') + halloweenMaxPoints.ToString ().PadLeft (6, '0') + winterMaxPoints.ToString ().PadLeft (6, '0') + trainMaxPoints.ToString ().PadLeft (6, '0') + asteroidsMaxPoints.ToString ().PadLeft (6, '0');
		return m_saveData;
	}


}
