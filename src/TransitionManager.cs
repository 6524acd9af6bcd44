/*
 * Button handlers that leave the current scene, logging some presses as analytics events when
 * googleAnalytics is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class TransitionManager : MonoBehaviour {

	public GoogleAnalyticsV4 googleAnalytics;

	public void doExit2MainMenu() {
		// timeScale is reset first because it may have been set to 0, and the next scene would
		// start frozen.
		Time.timeScale = 1f;
		LevelManager.Load("MainMenuScene");
	}

	public void doExit(){
		Application.Quit();
	}

	public void goToPrize() {
		registerPressedButton("Prize Button");
		Time.timeScale = 1f;
		LevelManager.Load("WheelOfFourtune");
	}

	public void goToGift() {
		registerPressedButton("Gift Button");
		Time.timeScale = 1f;
		LevelManager.Load("GiftScene");
	}

	public void tryAsteroids() {
		LevelManager.Load("SpaceAsteroidsScene");
	}

	public void tryLevel() {
		registerPressedButton("Try new level Button");
		// Collects the levels for which LevelLocker.checkLevel returns false.
		List<LevelType> availableLevels = new List<LevelType>();
		if (!LevelLocker.checkLevel(LevelType.Halloween)) {
			availableLevels.Add(LevelType.Halloween);
		}
		if (!LevelLocker.checkLevel(LevelType.Winter)) {
			availableLevels.Add(LevelType.Winter);
		}
		if (!LevelLocker.checkLevel(LevelType.Train)) {
			availableLevels.Add(LevelType.Train);
		}
		if (!LevelLocker.checkLevel(LevelType.Asteroids)) {
			availableLevels.Add(LevelType.Asteroids);
		}
		int size = availableLevels.Count;
		if (size==0) {
			// Random.Range(1, 6) gives 1 to 5; values 2 to 5 map to the four levels and 1 falls to
			// the default, so each of the five levels, City included, has a one-in-five chance.
			int rndLevelNum = Random.Range(1, 6);
			switch (rndLevelNum) {
			case 2: LevelLocker.loadLevel(LevelType.Halloween); break;
			case 3: LevelLocker.loadLevel(LevelType.Winter); break;
			case 4: LevelLocker.loadLevel(LevelType.Train); break;
			case 5: LevelLocker.loadLevel(LevelType.Asteroids); break;
			default: LevelLocker.loadLevel(LevelType.City); break;
			}
		} else {
			// Otherwise one collected level is chosen uniformly.
			int rndLevel = Random.Range(0, size);
			LevelLocker.loadLevel(availableLevels[rndLevel]);
		}
	}

	private void registerPressedButton(string buttonName) {
		if (googleAnalytics!=null) {
			// Logged with category TransitionManager, action Pressed, the button name as label and
			// value 1.
			googleAnalytics.LogEvent("TransitionManager", "Pressed", buttonName, 1);
		}
	}
}
