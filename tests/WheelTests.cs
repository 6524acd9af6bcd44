/*
 * Tests the prize wheel scene through the engine test host. Each test loads the scene with a
 * chosen coin count, then drives frames, mouse drags and sector trigger messages, and checks
 * coins, energy, unlocked items and which TrackWheel objects are active. Scene must run first,
 * because it fills the shared fields that every helper reads.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WheelTests : EngineTest
{
    GameObject wheel, pointer;
    TrackWheel track;
    ScoreHandler scores;

    /// <summary>The prize wheel scene, loaded with some coins.</summary>
    void Scene(int coins)
    {
        Load("WheelOfFourtune");
        scores = GameObject.Find("Player").GetComponent<ScoreHandler>();
        wheel = GameObject.Find("wheel");
        track = wheel.GetComponent<TrackWheel>();
        pointer = GameObject.Find("pointer");
        scores.Coins = coins;
        // One frame lets the new coin count reach the scene before any assertion.
        Host.Frames(1);
    }

    /// <summary>
    /// Reads a public TrackWheel field by name through reflection, so a name that is not a public
    /// field makes GetValue throw.
    /// </summary>
    bool Shown(string button) { return ((GameObject)typeof(TrackWheel).GetField(button).GetValue(track)).activeSelf; }

    /// <summary>The prize the carrier shows stands at the carrier, mid-screen.</summary>
    void AtCarrier(PrizeType type)
    {
        Transform carrier = track.carriers[(int)type].transform;
        // The carrier's last child is taken as the prize it shows; equal positions mean the prize
        // stands on the carrier.
        Assert.Equal(carrier.position, carrier.GetChild(carrier.childCount - 1).position);
    }

    /// <summary>
    /// Sends OnTriggerEnter2D to the named sector with the pointer's collider, as if physics had
    /// reported the pointer touching that sector.
    /// </summary>
    void Pointer(int sector) { GameObject.Find("sector" + sector).SendMessage("OnTriggerEnter2D", pointer.GetComponent<Collider2D>()); }

    [Fact]
    public void ATurnCostsSeventyFiveADraggedWheelStopsOnASectorAndPaysItsPrize()
    {
        Scene(100);
        Assert.Equal("75", track.costingText.GetComponent<Text>().text);
        Assert.True(Shown("retryButton") && Shown("settingsButton"));
        track.prepareNewTurn();
        Host.Frames(1);
        // The turn cost comes straight off the balance: 100 - 75 = 25.
        Assert.Equal(25, scores.Coins);
        Assert.False(Shown("retryButton") || Shown("settingsButton"));

        Host.Mouse(new Vector3(1200, 300, 0), down: true);
        Host.Frames(1);
        // Six moves, from y=350 up to y=600, drag the wheel past 30 degrees.
        for (int y = 350; y <= 600; y += 50)
        {
            Host.Mouse(new Vector3(1200, y, 0));
            Host.Frames(1);
        }
        Assert.True(wheel.transform.eulerAngles.z > 30);
        Host.Mouse(new Vector3(1200, 600, 0), up: true);
        Host.Frames(1);
        Pointer(2);
        Host.Seconds(1);
        Assert.True(wheel.GetComponent<WheelJoint2D>().motor.motorSpeed != 0);
        Host.Seconds(9);
        Assert.Equal(0f, wheel.GetComponent<WheelJoint2D>().motor.motorSpeed);
        // A remainder under 1 or over 29 means the wheel stopped within a degree of a multiple of
        // 30.
        float angle = wheel.transform.eulerAngles.z % 30;
        Assert.True(angle < 1 || angle > 29);
        Assert.True(Shown("prizeCase") && Shown("prizeButton") && Shown("settingsButton"));
        GameObject coins = track.carriers[(int)PrizeType.Coins];
        Assert.True(coins.activeSelf);
        Assert.Equal("25", coins.GetComponentInChildren<Text>().text);
        track.getPrize();
        Host.Frames(20);
        // The 25-coin prize is added to the remaining 25, giving 50.
        Assert.Equal(50, scores.Coins);
        Assert.False(coins.activeSelf);
        // Exactly one of these two buttons must be active.
        Assert.True(Shown("retry4videoButton") ^ Shown("notEnoughCoinsButton"));
    }

    [Fact]
    public void AWatchedVideoPaysForTheNextTurnAndThenTooFewCoinsShowNotEnough()
    {
        Scene(10);
        Assert.False(Shown("retryButton"));
        track.watchVideo();
        Host.Frames(1);
        // The video turn costs nothing, so the balance stays at 10.
        Assert.Equal(10, scores.Coins);
        Assert.False(Shown("settingsButton"));
        track.getPrize();
        Host.Frames(20);
        // 10 coins are below the cost of 75, so the not-enough button is shown.
        Assert.True(Shown("notEnoughCoinsButton"));
        Assert.False(Shown("retry4videoButton") || Shown("retryButton"));
    }

    [Fact]
    public void TheSectorsPayCostumesPuzzlePiecesAndEnergy()
    {
        Scene(0);
        Camera.main.transform.position = new Vector3(5, 2, -10);
        Pointer(7);
        wheel.SendMessage("unlockPrize");
        int costume = CostumeSelector.getCurrentCostumeIndex();
        Assert.InRange(costume, 2, 8);
        Assert.True(track.carriers[(int)PrizeType.Character].activeSelf);
        AtCarrier(PrizeType.Character);
        Pointer(10);
        wheel.SendMessage("unlockPrize");
        int pieces = 0;
        // Exactly one of the sixteen levels, 51 to 66, must be opened.
        for (int level = 51; level <= 66; level++)
            pieces += Opener.isOpened(level) ? 1 : 0;
        Assert.Equal(1, pieces);
        AtCarrier(PrizeType.Puzzle);
        Camera.main.transform.position = new Vector3(0, 0, -10);
        Pointer(3);
        wheel.SendMessage("unlockPrize");
        track.getPrize();
        Host.Frames(20);
        Assert.Equal(50, scores.Energy);
    }
}
