/*
 * String keys for stored settings; ScreenshotManager reads CATS_NAME_CODE through PlayerPrefs.
 */
using UnityEngine;

public class SettingsConsts {

public const string CATS_NAME_CODE = "catsname";
public const string SOUND_VOLUME = "soundvolume";
public const string NOTIFED_ABOUT_GIFT = "giftnotificationactivated";
public const string ALREADY_PLAYED = "alreadyplayed";

}
