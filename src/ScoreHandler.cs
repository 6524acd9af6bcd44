/*
 * Holds the current run's points, coins and energy, and stores them and the per-level best scores
 * in PlayerPrefs alongside an MD5 digest. On load, each int is accepted only when its digest
 * matches; a missing or mismatching digest rewrites the value as 0. Start loads the five best
 * scores, the coins and the energy. sendToHighScore saves a higher score for the given level, then
 * saves coins and energy and posts them through PlayGamesActivator.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;

public class ScoreHandler : MonoBehaviour
{

    private int _score;

    private int _bestscore_1;
    private int _bestscore_2;
    private int _bestscore_3;
    private int _bestscore_4;
    private int _bestscore_5;

    private int _coinKoeff = 1;
    private int _energyKoeff = 1;

    private int _coins;
    private int _energy;

    /// <summary>
    /// Maps each level to its PlayerPrefs key. The digest is stored under the same key with _hash
    /// appended.
    /// </summary>
    private static Dictionary<LevelType, string> levelScore =
        new Dictionary<LevelType, string>()
    {
        { LevelType.City, "score_1" },
        { LevelType.Halloween, "score_2" },
        { LevelType.Winter, "score_3" },
        { LevelType.Train, "score_4" },
        { LevelType.Asteroids, "score_5" },


    };

    public static string getScoreName(LevelType lt)
    {
        string str;
        // A level missing from the map leaves str null.
        levelScore.TryGetValue(lt, out str);

        return str;
    }

    public static string getScoreHashName(LevelType lt)
    {
        string str = getScoreName(lt);

        return str + "_hash";
    }

    /// <summary>
    /// Written every physics step from the player's distance, and read by sendToHighScore.
    /// </summary>
    public int Points
    {
        get
        {
            return _score;
        }

        set
        {
            _score = value;
        }
    }

    public int Coins
    {
        get
        {
            return _coins;
        }
        set
        {
            _coins = value;
        }
    }

    public int Energy
    {
        get
        {
            return _energy;
        }
        set
        {
            _energy = value;
        }
    }

    public int CoinKoeff 
    {
        get
        {
            return _coinKoeff;
        }

        set
        {
            _coinKoeff = value;
        }
    }

    public int EnergyKoeff
    {
        get
        {
            return _energyKoeff;
        }
        set
        {
            _energyKoeff = value;
        }
    }


	// Use this for initialization
	void Start () 
    {
        initBestScores();

        _coins = getCoinsFromDB();
        _energy = getEnergyFromDB();
	}

    private void initBestScores()
    { 
        _bestscore_1 = getHighScoreFromDB( LevelType.City);
        _bestscore_2 = getHighScoreFromDB( LevelType.Halloween);
        _bestscore_3 = getHighScoreFromDB( LevelType.Winter);
        _bestscore_4 = getHighScoreFromDB( LevelType.Train);
        _bestscore_5 = getHighScoreFromDB( LevelType.Asteroids);
        
    }

    private static string md5Sum(string s)
    {
        // The digest covers the value followed by the name of the first child of the object named
        // xxmd5. That object must therefore exist in the scene whenever a value is saved or
        // loaded.
        s += GameObject.Find("xxmd5").transform.GetChild(0).name;

        MD5 md5 = MD5.Create();
        byte[] buf = md5.ComputeHash(Encoding.Default.GetBytes(s));

        var sb = new StringBuilder();

        for (int i = 0; i < buf.Length; ++i)
        {
            // Two lowercase hex digits per byte give a 32-character digest.
            sb.Append(buf[i].ToString("x2"));
        }
        return sb.ToString();
    }

    public static void saveVal(string name, int val)
    {
        string hash = md5Sum(val.ToString());
        // Both keys are written together. Changing one without the other makes the next load reset
        // the value.
        PlayerPrefs.SetString(name + "_hash", hash);

        PlayerPrefs.SetInt(name, val);
    }

    public static void saveVal(string name, string val)
    {
        string hash = md5Sum(val.ToString());
        PlayerPrefs.SetString(name + "_hash", hash);

        PlayerPrefs.SetString(name, val);
    }

    /// <summary>
    /// An empty digest, as on a first run before anything is saved, stores 0 with its digest and
    /// returns 0. A digest that does not match the stored int also resets the value to 0.
    /// </summary>
    static int dec(string name, string val)
    {
        int result=0;
        if (val == string.Empty)
        {
            saveVal(name, result);
            return result;
        }
        if (val.Equals(md5Sum(PlayerPrefs.GetInt(name).ToString())))
        {
            result = PlayerPrefs.GetInt(name);
            return result;
        }
        else
        {
            saveVal(name, 0);
            result = 0;
        }

        return result;
    }

    /// <summary>
    /// Applies the same check to string values, falling back to an empty string.
    /// </summary>
    public static string decStr(string name, string val)
    {
        string result = string.Empty;
        if (val == string.Empty)
        {
            saveVal(name, result);
            return result;
        }
        if (val.Equals(md5Sum(PlayerPrefs.GetString(name) )))
        {
            result = PlayerPrefs.GetString(name);
            return result;
        }
        else
        {
            saveVal(name, string.Empty);
            result = string.Empty;
        }

        return result;
    }

    public static int getHighScoreFromDB( LevelType type)
    {
        return dec(getScoreName(type), PlayerPrefs.GetString(getScoreHashName(type)));
    }

    private int getCoinsFromDB()
    {
        return dec("coins", PlayerPrefs.GetString("coins_hash"));
    }

    private int getEnergyFromDB()
    {
        return dec("energy", PlayerPrefs.GetString("energy_hash"));
    }

    public void sendToHighScore( LevelType type)
    {
        Debug.Log("Send to Highscore called  ::  " + type);

        // A level's score is saved and posted only when the run beats the best score loaded at
        // Start or at the last call.
        if (type == LevelType.City)
        {
            if (_score > _bestscore_1)
            {
                saveVal("score_1", _score);
                PlayGamesActivator.postDistanceScore(_score, type);
            }
        }
        else
            if (type == LevelType.Halloween)
            {
                if (_score > _bestscore_2)
                {
                    saveVal("score_2", _score);
                    PlayGamesActivator.postDistanceScore(_score, type);
                }
            }
            else
                if (type == LevelType.Winter)
                {
                    if (_score > _bestscore_3)
                    {
                        saveVal("score_3", _score);
                        PlayGamesActivator.postDistanceScore(_score, type);

                    }
                }
                else
                    if (type == LevelType.Train)
                    {
                        if (_score > _bestscore_4)
                        {
                            saveVal("score_4", _score);
                            PlayGamesActivator.postDistanceScore(_score, type);
                        }
                    }
                    else
                        if (type == LevelType.Asteroids)
                        {
                            if (_score > _bestscore_5)
                            {
                                saveVal("score_5", _score);
                                PlayGamesActivator.postDistanceScore(_score, type);
                            }
                        }



        // Reloads the best scores so a second call in the same session compares against the score
        // just saved.
        initBestScores();

        // Coins and energy are saved on every call, whether or not a record was set.
        saveVal("coins", _coins);
        saveVal("energy", _energy);

        PlayGamesActivator.postEnergyScore(_energy);
        PlayGamesActivator.postMoneyScore(_coins);

        

    }
}
