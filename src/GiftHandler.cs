/*
 * Runs a timed gift cycle. openGift rolls a random coin amount, shows it on the prize wheel and
 * schedules a local notification. getGift hands the prize to the PrizeCarrier and switches the UI
 * to a countdown, and static helpers report whether the next gift time has passed. Drawing an
 * amount also raises the stored gift count and stores the next gift time, so openGift must call
 * getGiftAmount before notifyMe, which reads that time. Count and time are written with
 * ScoreHandler.saveVal and read back from PlayerPrefs through ScoreHandler.decStr, so the static
 * readers need no instance.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class GiftHandler : MonoBehaviour
{
	/// <summary>
	/// Storage key for the next gift time; "_hash" is appended to it when the value is read back.
	/// </summary>
	private const string nextGiftTimeName = "ngt";
	/// <summary>
	/// Storage key for the gift count, read back the same way as nextGiftTimeName.
	/// </summary>
	private const string giftCntName = "cgc";

    public Button giftButton;
    public GameObject giftWheel;
    public GameObject giftCarrier;
    public GameObject getButton;
    public GameObject nextGiftButton;

    private PrizeCarrier carrier;
    public Text targetNotificationMessage;
    public Text targetNextGiftAfterText;
    public GameObject rateUsPanel;
    /// <summary>
    /// Bounds used by getGiftAmount; the worked range for these defaults is traced there.
    /// </summary>
    public int minGiftAmount = 30;
    public int avgGiftAmount = 90;
    public int maxGiftAmount = 1000;

	// Use this for initialization
	void Start () {
        // openGift and getGift both use this cached carrier, so neither works before Start has
        // run.
        carrier = giftCarrier.GetComponent<PrizeCarrier>();
	}
	
    public void openGift()
    {
        int giftAmount = getGiftAmount();

        carrier.PrizeCost = giftAmount;

        this.giftButton.gameObject.SetActive(false);
        getButton.SetActive(true);
        giftWheel.SetActive(true);
        // Moves the carrier to 0 in x and y while keeping its depth.
        giftCarrier.transform.position = new Vector3(0f, 0f, giftCarrier.transform.position.z);
        giftCarrier.GetComponentInChildren<Text>().text = giftAmount.ToString();

        // Runs after getGiftAmount, so the notification delay is measured to the gift time that
        // was just stored.
        notifyMe();
    }

    public void getGift()
    {
        carrier.run();
        setGiftActive(false);
        // The rate panel replaces the countdown button only when RateUsHandler.canRate allows it
        // and at least five gifts have been counted.
        if (RateUsHandler.canRate())
        {
            if (getGiftCnt() >= 5)
            {
                nextGiftButton.SetActive(false);
                rateUsPanel.SetActive(true);
            }
        }
    }

    public void setGiftActive(bool active)
    {
        // With true, the gift button is shown and the countdown hidden. With false, the gift
        // button, get button and wheel are hidden and the countdown button is shown.
        if (active)
        {
            this.giftButton.gameObject.SetActive(true);
            nextGiftButton.SetActive(false);
        }
        else
        {
            this.giftButton.gameObject.SetActive(false);
            getButton.SetActive(false);
            giftWheel.SetActive(false);
            nextGiftButton.SetActive(true);
            Text nextGiftText = nextGiftButton.GetComponentInChildren<Text>();
            // This default prefix is used when no localized text is assigned. The countdown from
            // nextGiftAfter follows after a space, e.g. "Next Gift after 1:05".
            string nextGiftPrefix = "Next Gift after";
            if (targetNextGiftAfterText != null)
            {
                nextGiftPrefix = targetNextGiftAfterText.text;
            }
            nextGiftText.text = nextGiftPrefix + " " + nextGiftAfter();
        }
    }

    public void notifyMe()
    {
        // Integer Random.Range excludes its upper bound, so the id lies in 100000..99999998.
        int notifyId = UnityEngine.Random.Range(100000, 99999999);
        // This is the delay until the stored gift time. With no stored time, the time is the zero
        // DateTime and the delay is negative.
        TimeSpan notifyAfterTimeSpan = getNextGiftTime().Subtract(DateTime.Now);
        Color32 colorTmp = new Color32(253, 95, 0, 255);
        string notifyText = "Gift already here!";
        if (targetNotificationMessage != null)
        {
            notifyText = targetNotificationMessage.text;
        }
        LocalNotification.SendNotification(notifyId, (long)notifyAfterTimeSpan.TotalSeconds, "Cat Runner", notifyText, colorTmp, true, true, true, string.Empty, LocalNotification.NotificationExecuteMode.Inexact);
        // Records in PlayerPrefs that a gift notification has been scheduled.
        PlayerPrefs.SetString(SettingsConsts.NOTIFED_ABOUT_GIFT, "NOTIFIED");
    }

    public static bool isGiftReady()
    {
        DateTime now = DateTime.Now;
        DateTime giftTime = getNextGiftTime();
        // Ready only when the current time is strictly after the stored time. A missing time gives
        // the zero DateTime, so the gift counts as ready.
        if (DateTime.Compare(now, giftTime) > 0)
        {
            return true;
        }
        return false;
    }

    public static string nextGiftAfter()
    {
        DateTime now = DateTime.Now;
        DateTime giftTime = getNextGiftTime();
        string toRet = "0:00";
        TimeSpan giftIn = giftTime.Subtract(now);
        // Formats the remaining time as hours and two-digit minutes, e.g. 1 h 5 min 40 s gives
        // "1:05"; once the time has passed, the result is "0:00". Seconds are dropped, and so are
        // whole days, since Hours is only the hour component.
        if (DateTime.Compare(now, giftTime) <= 0)
        {
            string minut = giftIn.Minutes.ToString();
            if (minut.Length < 2)
            {
                minut = "0" + minut;
            }
            toRet = giftIn.Hours.ToString() + ":" + minut;
        }
        return toRet;
    }

    int getGiftAmount()
    {
        // With the defaults 30, 90 and 1000, the first term is 60..119 and each of the other two
        // is 30..999, because integer Random.Range excludes its upper bound. The sum, 120..2117,
        // divided by 6 gives about 20..353 before the bonus.
        int randomA = avgGiftAmount - minGiftAmount;
        int randomB = avgGiftAmount + minGiftAmount;
        float ret = UnityEngine.Random.Range(randomA, randomB);
        ret += UnityEngine.Random.Range(minGiftAmount, maxGiftAmount);
        ret += UnityEngine.Random.Range(minGiftAmount, maxGiftAmount);
        ret /= 6;
        // Range(1, 50) yields 1..49, so the fourfold bonus has a 1 in 49 chance.
        int specialGift = UnityEngine.Random.Range(1, 50);
        if (specialGift == 10)
        {
            ret *= 4;
        }
        int toRet = Mathf.RoundToInt(ret);
        // Drawing an amount also counts the gift and schedules the next one.
        registerGiftGet();
        return toRet;
    }

    private int nextGiftInterval(int giftCnt)
    {
        // Returns the wait in minutes for a count. Counts 0 to 9 use the table below, and every
        // other count falls back to 8 hours.
        int minutes = 8 * 60;
        switch (giftCnt)
        {
            case 0:
                {
                    minutes = 15;
                    break;
                }
            case 1:
                {
                    minutes = 30;
                    break;
                }
            case 2:
                {
                    minutes = 60;
                    break;
                }
            case 3:
                {
                    minutes = 90;
                    break;
                }
            case 4:
                {
                    minutes = 120;
                    break;
                }
            case 5:
                {
                    minutes = 180;
                    break;
                }
            case 6:
                {
                    minutes = 240;
                    break;
                }
            case 7:
                {
                    minutes = 300;
                    break;
                }
            case 8:
                {
                    minutes = 360;
                    break;
                }
            case 9:
                {
                    minutes = 420;
                    break;
                }
        }
        return minutes;
    }

    private void registerGiftGet()
    {
        // The count is raised before the interval is picked. So the first gift stores count 1 and
        // waits 30 minutes, and the fifth stores 5 and waits 180.
        int giftCnt = getGiftCnt() + 1;
        DateTime nextGiftTime = DateTime.Now.AddMinutes(nextGiftInterval(giftCnt));
        // The time is stored as DateTime.ToBinary text so that getNextGiftTime can rebuild it with
        // FromBinary.
        ScoreHandler.saveVal(nextGiftTimeName, nextGiftTime.ToBinary().ToString());

        string val = giftCnt.ToString();
        ScoreHandler.saveVal(giftCntName, val);
    }

    private int getGiftCnt()
    {
        int toRet = 0;
        string hashOfCnt = PlayerPrefs.GetString(giftCntName + "_hash");
        // An absent or empty value counts as zero gifts; any other value goes through
        // Convert.ToInt32.
        string giftCnt = ScoreHandler.decStr(giftCntName, hashOfCnt);
        if (giftCnt != null && !string.Empty.Equals(giftCnt))
        {
            toRet = Convert.ToInt32(giftCnt);
        }
        return toRet;
    }

    static private DateTime getNextGiftTime()
    {
        string giftNext = PlayerPrefs.GetString(nextGiftTimeName + "_hash");
        giftNext = ScoreHandler.decStr(nextGiftTimeName, giftNext);
        long temp = 0;
        // A null or empty value leaves temp at 0, and FromBinary(0) is the zero DateTime, which
        // makes isGiftReady return true.
        if (!string.Empty.Equals(giftNext) && giftNext != null)
        {
            temp = Convert.ToInt64(giftNext);
        }

        DateTime giftTime = DateTime.FromBinary(temp);
        return giftTime;
    }
}
