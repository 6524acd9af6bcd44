/*
 * Keeps an opened or closed flag for each of levels 1 to 99 in PlayerPrefs, through ScoreHandler's
 * saveVal and decStr. Each level has three table entries: a storage key, the value that means
 * opened and the value that means closed. openAccessLevel and reinit write those values under the
 * key. isOpened reads the stored string back, decodes it with the same key and compares it with
 * the opened value. writeCustomValue and getCustomValue reuse the same slot for arbitrary strings,
 * and levelByCode and codeByLevel translate between a level number and its key.
 */
using System.Collections.Generic;
using UnityEngine;

public class Opener {

	/// <summary>
	/// Storage key per level; the same key names the saved slot and is passed to decStr when
	/// reading it back. All three tables must hold the same level numbers, because a key found in
	/// one is used to index the others.
	/// </summary>
	private static Dictionary<int, string> accessLevels = new Dictionary<int, string>() {
		{1, "2342552567"}, {2, "2064090006"}, {3, "2706503459"}, {4, "3217185531"}, {5, "365452098"}, {6, "1021760792"}, {7, "738226831"}, {8, "3510633070"}, {9, "1706589901"}, {10, "1237562873"},
		{11, "2671099528"}, {12, "1646821573"}, {13, "3006123492"}, {14, "2791491783"}, {15, "1000702967"}, {16, "1823178019"}, {17, "142682261"}, {18, "1239733894"}, {19, "1209322189"}, {20, "3013587062"},
		{21, "2527909610"}, {22, "4036250293"}, {23, "3977357358"}, {24, "4273920466"}, {25, "2213974199"}, {26, "3690861033"}, {27, "371738660"}, {28, "2289097361"}, {29, "603546071"}, {30, "3514114216"},
		{31, "1370003929"}, {32, "591303089"}, {33, "495939486"}, {34, "1241466808"}, {35, "4220800939"}, {36, "1662668658"}, {37, "3707314275"}, {38, "4233408759"}, {39, "1688187333"}, {40, "841952844"},
		{41, "580338894"}, {42, "2355667773"}, {43, "2426903981"}, {44, "186432602"}, {45, "1868102111"}, {46, "1456137144"}, {47, "14381955"}, {48, "3749755890"}, {49, "2920167291"}, {50, "2596555188"},
		{51, "1953039890"}, {52, "3633650833"}, {53, "1436046580"}, {54, "2078411384"}, {55, "1312761584"}, {56, "378163290"}, {57, "1842989215"}, {58, "1614091869"}, {59, "490943999"}, {60, "1645382399"},
		{61, "877218124"}, {62, "3935260195"}, {63, "4280983807"}, {64, "4153966827"}, {65, "3789853186"}, {66, "1484718933"}, {67, "4061894441"}, {68, "1333311734"}, {69, "3909208857"}, {70, "3795634793"},
		{71, "4048772639"}, {72, "620980810"}, {73, "1873379270"}, {74, "3574732304"}, {75, "2044397455"}, {76, "2081290636"}, {77, "4251638122"}, {78, "2727311390"}, {79, "3264738572"}, {80, "500126852"},
		{81, "828554608"}, {82, "587827151"}, {83, "1008471413"}, {84, "374847503"}, {85, "510093830"}, {86, "143794553"}, {87, "2261881579"}, {88, "2644756040"}, {89, "4287370402"}, {90, "701753505"},
		{91, "1415697273"}, {92, "77769745"}, {93, "3956290146"}, {94, "1461258409"}, {95, "2384887341"}, {96, "3079801591"}, {97, "2218681424"}, {98, "2806158301"}, {99, "1937997561"}
	};
	
	/// <summary>
	/// The value that, once decoded, marks a level as opened in isOpened.
	/// </summary>
	private static Dictionary<int, string> trueVals = new Dictionary<int, string>() {
		{1, "3304304913"}, {2, "724302464"}, {3, "2660678814"}, {4, "2438564784"}, {5, "3238520950"}, {6, "3135497090"}, {7, "3331840295"}, {8, "3735420869"}, {9, "2899048763"}, {10, "857014208"},
		{11, "1652571720"}, {12, "2348068022"}, {13, "3330817105"}, {14, "2199136532"}, {15, "2739043995"}, {16, "1897751439"}, {17, "1702152063"}, {18, "549795543"}, {19, "67263830"}, {20, "2753075264"},
		{21, "4136190048"}, {22, "2225811100"}, {23, "2588902631"}, {24, "4212244841"}, {25, "349847227"}, {26, "3329280277"}, {27, "3570785095"}, {28, "1765159999"}, {29, "2537133109"}, {30, "4093336222"},
		{31, "3325879711"}, {32, "2734463729"}, {33, "3056707022"}, {34, "3573292757"}, {35, "754447166"}, {36, "2246708647"}, {37, "2867397324"}, {38, "1344124664"}, {39, "888672741"}, {40, "149458729"},
		{41, "2110068912"}, {42, "2373790860"}, {43, "3094985638"}, {44, "3862530585"}, {45, "2639891342"}, {46, "188473554"}, {47, "3044151159"}, {48, "1199584190"}, {49, "651047663"}, {50, "477564964"},
		{51, "576770711"}, {52, "2318186982"}, {53, "737982259"}, {54, "1295956283"}, {55, "2547970017"}, {56, "1428424722"}, {57, "1491676787"}, {58, "2491404700"}, {59, "2219379744"}, {60, "783402634"},
		{61, "2792025164"}, {62, "1204255722"}, {63, "3699443189"}, {64, "3528289998"}, {65, "2299639939"}, {66, "1063074055"}, {67, "337205180"}, {68, "4293697147"}, {69, "3234173580"}, {70, "830362063"},
		{71, "971411719"}, {72, "3277518743"}, {73, "1883477865"}, {74, "3424536775"}, {75, "3754293730"}, {76, "797726046"}, {77, "3246221784"}, {78, "50614987"}, {79, "1084757418"}, {80, "4001846388"},
		{81, "744217479"}, {82, "1016830811"}, {83, "1240714855"}, {84, "3240110008"}, {85, "2810188293"}, {86, "3699248970"}, {87, "453537263"}, {88, "467958449"}, {89, "3540079809"}, {90, "2972332575"},
		{91, "3344029040"}, {92, "2773911784"}, {93, "483697424"}, {94, "475901612"}, {95, "1089040431"}, {96, "2709005508"}, {97, "1005204379"}, {98, "1559905751"}, {99, "4197608311"}
	};
	
	/// <summary>
	/// The value reinit writes for every level; isOpened treats it, like any other value that does
	/// not match, as closed.
	/// </summary>
	private static Dictionary<int, string> falseVals = new Dictionary<int, string>() {
		{1, "2405101491"}, {2, "509249644"}, {3, "1381898042"}, {4, "2222434043"}, {5, "1074123109"}, {6, "1589511115"}, {7, "699546927"}, {8, "3554537327"}, {9, "2315204114"}, {10, "3111267119"},
		{11, "2273249081"}, {12, "1888359587"}, {13, "1460302966"}, {14, "3572411298"}, {15, "2760532917"}, {16, "282253421"}, {17, "871634670"}, {18, "220103949"}, {19, "3116923336"}, {20, "1132218234"},
		{21, "557249408"}, {22, "2813037211"}, {23, "199387926"}, {24, "2732188535"}, {25, "172914350"}, {26, "4119269352"}, {27, "3840765770"}, {28, "3756302687"}, {29, "1796254076"}, {30, "1604958827"},
		{31, "1038734873"}, {32, "2693637759"}, {33, "281037923"}, {34, "3970544297"}, {35, "4044801111"}, {36, "2278928407"}, {37, "2783975995"}, {38, "2634645058"}, {39, "1723445679"}, {40, "1322063181"},
		{41, "2935467849"}, {42, "4087788279"}, {43, "3371416896"}, {44, "554573285"}, {45, "3956987406"}, {46, "1303473126"}, {47, "1050236378"}, {48, "1108469523"}, {49, "3537862326"}, {50, "3580838832"},
		{51, "484519739"}, {52, "1807708970"}, {53, "432795856"}, {54, "1341687247"}, {55, "3246792997"}, {56, "2428661165"}, {57, "2329628695"}, {58, "3209171819"}, {59, "3041197607"}, {60, "2369698226"},
		{61, "2142556839"}, {62, "2654259704"}, {63, "414025807"}, {64, "2893419672"}, {65, "2778719337"}, {66, "2997724012"}, {67, "2239506384"}, {68, "85783409"}, {69, "3269754869"}, {70, "54142141"},
		{71, "564170169"}, {72, "2462117711"}, {73, "215307470"}, {74, "243195075"}, {75, "2144636267"}, {76, "922116189"}, {77, "3877174008"}, {78, "3049175746"}, {79, "4139991322"}, {80, "687302375"},
		{81, "3566339367"}, {82, "539681696"}, {83, "43769156"}, {84, "2678240510"}, {85, "1853616902"}, {86, "1139037746"}, {87, "3912673558"}, {88, "1384678026"}, {89, "2819538101"}, {90, "302813972"},
		{91, "3224565068"}, {92, "1288235993"}, {93, "4276263780"}, {94, "758550924"}, {95, "2115855575"}, {96, "2784833718"}, {97, "3935023564"}, {98, "3485608986"}, {99, "4120336835"}
	};


    public static void reinit()
    {
		// Resets every level to closed. It indexes falseVals directly, so a level missing there
		// would throw KeyNotFoundException.
		foreach(KeyValuePair<int, string> entry in Opener.accessLevels) {
			ScoreHandler.saveVal(entry.Value, Opener.falseVals[entry.Key]);
		}
    }

    public static bool openAccessLevel (int level)
    {
        string checkCode;
        string replaceCode;

        // A level outside 1 to 99 fails the lookup, and nothing is written.
        if(Opener.accessLevels.TryGetValue(level, out checkCode) && Opener.trueVals.TryGetValue(level, out replaceCode))
        {
            ScoreHandler.saveVal(checkCode, replaceCode);
        }
        return false;
    }

    public static bool isOpened(int level)
    {
        string checkCode;
        string openedVal;
        string closedVal;

        if(Opener.accessLevels.TryGetValue(level, out checkCode) && Opener.trueVals.TryGetValue(level, out openedVal) && Opener.falseVals.TryGetValue(level, out closedVal))
        {
            // Reads the PlayerPrefs entry named by the key plus _hash and decodes it with the key
            // itself; only an exact match with the level's opened value returns true.
            string hash = checkCode + "_hash";
            string cvalue = ScoreHandler.decStr (checkCode, PlayerPrefs.GetString (hash));
            return openedVal.Equals(cvalue);
        }
        return false;
    }

    public static bool writeCustomValue(int level, string value)
    {
        string checkCode;
        if(Opener.accessLevels.TryGetValue(level, out checkCode))
        {
            // Writes into the same slot as the open flag, so a custom value replaces the level's
            // opened or closed state. isOpened then reports closed unless the value equals the
            // opened value.
            ScoreHandler.saveVal(checkCode, value);
        }
        return false;
    }

    public static string getCustomValue(int level, string defaultValue)
    {
        string checkCode;
        // defaultValue is returned only for an unknown level. For a known level, the decoded
        // contents of the slot come back as they are, whatever was written there.
        if(Opener.accessLevels.TryGetValue(level, out checkCode))
        {
            string hash = checkCode + "_hash";
            string ret = ScoreHandler.decStr (checkCode, PlayerPrefs.GetString (hash));
            return ret;
        }
        return defaultValue;
    }

    public static int levelByCode(string code)
    {
        // Linear search over the stored keys; a code matching none of them gives -1.
        foreach(KeyValuePair<int, string> entry in Opener.accessLevels) {
            if (entry.Value == code) {
                return entry.Key;
            }
        }
        return -1;
    }

    public static string codeByLevel(int level)
    {
        string checkCode;
        if(Opener.accessLevels.TryGetValue(level, out checkCode))
        {
            return checkCode;
        }
        // Levels outside the table map to the literal string NONE rather than null.
        return "NONE";
    }
}
