/*
 * Decides whether a level scene may be loaded, based on four puzzle pieces per level whose open
 * state Opener tracks under ids shifted by PIECES_OFFSET. refreshView recomputes levelOpened and
 * hides the lock-piece objects of opened pieces. loadLevel then loads the scene, opens a child
 * GiftLevel, or asks the IAPPanelHandler on mainMenuPanel to show a purchase panel. Static helpers
 * open single pieces, check every level, and refresh all lockers under MainPanel after a change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelLocker :  MonoBehaviour {
	
	/// <summary>
	/// A piece's Opener id is start + 50 + i; for example, Winter starts at 5, so its ids are 55 to
	/// 58.
	/// </summary>
	private const int PIECES_OFFSET = 50;
	
	public LevelType levelType = LevelType.City;
	
	public GameObject[] lockPices = new GameObject[4];
	
	public GameObject mainMenuPanel;
	
	public static Dictionary<int, string> puzzleList = new Dictionary<int, string>{
		{1, "UI/Puzzle/halloween_level_menu_icon_p1_lg"},
		{2, "UI/Puzzle/halloween_level_menu_icon_p2_lg"},
		{3, "UI/Puzzle/halloween_level_menu_icon_p3_lg"},
		{4, "UI/Puzzle/halloween_level_menu_icon_p4_lg"},
		
		{5, "UI/Puzzle/winter_city_level_menu_icon_p1_lg"},
		{6, "UI/Puzzle/winter_city_level_menu_icon_p2_lg"},
		{7, "UI/Puzzle/winter_city_level_menu_icon_p3_lg"},
		{8, "UI/Puzzle/winter_city_level_menu_icon_p4_lg"},
		
		{9, "UI/Puzzle/train_level_menu_icon_p1_lg"},
		{10, "UI/Puzzle/train_level_menu_icon_p2_lg"},
		{11, "UI/Puzzle/train_level_menu_icon_p3_lg"},
		{12, "UI/Puzzle/train_level_menu_icon_p4_lg"},
		
		{13, "UI/Puzzle/space_level_menu_icon_p1_lg"},
		{14, "UI/Puzzle/space_level_menu_icon_p2_lg"},
		{15, "UI/Puzzle/space_level_menu_icon_p3_lg"},
		{16, "UI/Puzzle/space_level_menu_icon_p4_lg"}
	};
	
	public int coinsCost = -1;
	
	private static Dictionary<LevelType, string> levelNames = new Dictionary<LevelType, string>{
		{LevelType.City, "CityScene"},
		{LevelType.Halloween, "HalloweenScene"},
		{LevelType.Winter, "WinterCityScene"},
		{LevelType.Train, "TrainScene"},
		{LevelType.Asteroids, "SpaceAsteroidsScene"}
	};

	/// <summary>
	/// City has no entry, so checkLevel returns true for it early and openPices leaves its locks
	/// untouched.
	/// </summary>
	private static Dictionary<LevelType, int> startPices = new Dictionary<LevelType, int>{
		{LevelType.Halloween, 1},
		{LevelType.Winter, 5},
		{LevelType.Train, 9},
		{LevelType.Asteroids, 13}
	};
	
	private bool levelOpened = true;
	
	// Use this for initialization
	void Start () {
		refreshView();
	}
	
	public void refreshView(){
		levelOpened = checkLevel(levelType);
		openPices(levelType);
	}
	
	private void openPices(LevelType type){
		int start;
		int pice = -1;
		if (startPices.TryGetValue(type, out start)){
			for (int i=0;i<4;i++){
				pice = start + PIECES_OFFSET + i;
				// The Length check tolerates inspector arrays shorter than four; pieces hidden
				// here are never reactivated by this method.
				if (lockPices.Length>i && Opener.isOpened(pice) && lockPices[i] != null){
					lockPices[i].SetActive(false);
				}
			}
		}
	}
	
	public static bool checkLevel(LevelType type){
		bool ret = true;
		int start;
		int pice = -1;
		if(type.Equals(LevelType.City)){
			return ret;
		}
		if (startPices.TryGetValue(type, out start)){
			for (int i=0;i<4;i++){
				pice = start + PIECES_OFFSET + i;
				if (!Opener.isOpened(pice)){
					ret = false;
				}
			}
		}else{
			// Any type other than City that lacks a start piece counts as locked.
			ret = false;
		}
		return ret;
	}
	
	public void loadLevel(){
		if (levelOpened){
			loadLevel(levelType);
		}else{
			// A child gift takes precedence over the purchase panel.
			GiftLevel gift = GetComponentInChildren<GiftLevel>();
			if (gift != null){
				gift.OpenIt();
				return;
			}

			if (mainMenuPanel != null){
				IAPPanelHandler mainMenu = mainMenuPanel.GetComponent<IAPPanelHandler>();
				mainMenu.showIAPPanel(levelType, coinsCost);
			}
		}
	}
	
	public static void loadLevel(LevelType type){
		string levelName;
		// For an unmapped type, levelName stays null and null is passed to LevelManager.Load.
		levelNames.TryGetValue(type, out levelName);
		LevelManager.Load(levelName);
	}
	
	public static bool isAllLevelsOpened(){
		if (checkLevel(LevelType.Halloween) && checkLevel(LevelType.Winter) 
		    && checkLevel(LevelType.Train) && checkLevel(LevelType.Asteroids)){
			return true;
		}
		return false;
	}
	
	public static void openPice(int piceId){
		// piceId matches the puzzleList keys, so 13 opens Opener id 63.
		int pice = PIECES_OFFSET + piceId;
		Opener.openAccessLevel(pice);
	}
	
	
	public bool LevelOpened{
		get{ return levelOpened;}
	}

	public static void RefreshLevelLockers(){
		// Only lockers under an active object named MainPanel are refreshed.
		GameObject mainPanel = GameObject.Find("MainPanel");
		if(mainPanel != null){
			LevelLocker[] lockers = mainPanel.transform.GetComponentsInChildren<LevelLocker>();
			foreach(LevelLocker locker in lockers){
				locker.refreshView();
			}
		}
	}
}
