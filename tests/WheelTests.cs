using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WheelTests : EngineTest
{
    GameObject wheel, pointer;
    TrackWheel track;
    ScoreHandler scores;

    /// <summary>The prize wheel scene: the wheel under the pointer ray, its buttons, the four carriers and twelve sectors.</summary>
    void Scene(int coins)
    {
        Host.Build(() =>
        {
            Scenes.Salt();
            scores = Scenes.Make("Player", typeof(ScoreHandler)).GetComponent<ScoreHandler>();
            Scenes.Make("Main Camera", typeof(Camera)).tag = "MainCamera";
            Camera.main.transform.position = new Vector3(0, 0, -10);
            GameObject counter = Scenes.Make("coinsImage");
            wheel = Scenes.Make("wheel", typeof(WheelJoint2D), typeof(BoxCollider), typeof(ADHandler), typeof(TrackWheel));
            wheel.GetComponent<BoxCollider>().size = new Vector3(6, 6, 1);
            track = wheel.GetComponent<TrackWheel>();
            track.friction = 400;
            foreach (string button in new[] { "prizeCase", "prizeButton", "settingsButton", "wheelShadow", "retryButton", "retry4videoButton", "notEnoughCoinsButton" })
            {
                typeof(TrackWheel).GetField(button).SetValue(track, Scenes.Make(button));
                GameObject.Find(button).SetActive(false);
            }
            track.retryCostText = Scenes.Make("retryCost", typeof(Text));
            track.costingText = Scenes.Make("costing", typeof(Text), typeof(AudioSource));
            track.carriers = new GameObject[4];
            foreach (PrizeType type in new[] { PrizeType.Energy, PrizeType.Coins, PrizeType.Character, PrizeType.Puzzle })
            {
                GameObject carrier = Scenes.Make(type + "Carrier", typeof(PrizeCarrier));
                Scenes.Under(carrier, "cost", typeof(Text));
                var prize = carrier.GetComponent<PrizeCarrier>();
                prize.prizeType = type;
                prize.bonusTarget = counter;
                prize.lerp = false;
                carrier.transform.position = new Vector3(0, -3, 0);
                track.carriers[(int)type] = carrier;
            }
            for (int id = 1; id <= 12; id++)
            {
                var sector = Scenes.Make("sector" + id, typeof(SectorHandler)).GetComponent<SectorHandler>();
                sector.wheel = wheel;
                sector.SectorId = id;
            }
            pointer = Scenes.Make("pointer", typeof(BoxCollider2D));
            pointer.tag = "Player";
        });
        Host.Frames(1);
        scores.Coins = coins;
        Host.Frames(1);
    }

    bool Shown(string button) { return ((GameObject)typeof(TrackWheel).GetField(button).GetValue(track)).activeSelf; }

    void Pointer(int sector) { GameObject.Find("sector" + sector).SendMessage("OnTriggerEnter2D", pointer.GetComponent<Collider2D>()); }

    [Fact]
    public void ATurnCostsSeventyFiveADraggedWheelStopsOnASectorAndPaysItsPrize()
    {
        Scene(100);
        Assert.Equal("75", track.costingText.GetComponent<Text>().text);
        Assert.True(Shown("retryButton") && Shown("settingsButton"));
        track.prepareNewTurn();
        Host.Frames(1);
        Assert.Equal(25, scores.Coins);
        Assert.False(Shown("retryButton") || Shown("settingsButton"));

        Host.Mouse(new Vector3(1200, 300, 0), down: true);
        Host.Frames(1);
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
        float angle = wheel.transform.eulerAngles.z % 30;
        Assert.True(angle < 1 || angle > 29);
        Assert.True(Shown("prizeCase") && Shown("prizeButton") && Shown("settingsButton"));
        GameObject coins = track.carriers[(int)PrizeType.Coins];
        Assert.True(coins.activeSelf);
        Assert.Equal("25", coins.GetComponentInChildren<Text>().text);
        track.getPrize();
        Host.Frames(20);
        Assert.Equal(50, scores.Coins);
        Assert.False(coins.activeSelf);
        Assert.True(Shown("retry4videoButton") ^ Shown("notEnoughCoinsButton"));
    }

    [Fact]
    public void AWatchedVideoPaysForTheNextTurnAndThenTooFewCoinsShowNotEnough()
    {
        Scene(10);
        Assert.False(Shown("retryButton"));
        track.watchVideo();
        Host.Frames(1);
        Assert.Equal(10, scores.Coins);
        Assert.False(Shown("settingsButton"));
        track.getPrize();
        Host.Frames(20);
        Assert.True(Shown("notEnoughCoinsButton"));
        Assert.False(Shown("retry4videoButton") || Shown("retryButton"));
    }

    [Fact]
    public void TheSectorsPayCostumesPuzzlePiecesAndEnergy()
    {
        Scene(0);
        Pointer(7);
        wheel.SendMessage("unlockPrize");
        int costume = CostumeSelector.getCurrentCostumeIndex();
        Assert.InRange(costume, 2, 8);
        Assert.True(track.carriers[(int)PrizeType.Character].activeSelf);
        Pointer(10);
        wheel.SendMessage("unlockPrize");
        int pieces = 0;
        for (int level = 51; level <= 66; level++)
            pieces += Opener.isOpened(level) ? 1 : 0;
        Assert.Equal(1, pieces);
        Pointer(3);
        wheel.SendMessage("unlockPrize");
        track.getPrize();
        Host.Frames(20);
        Assert.Equal(50, scores.Energy);
    }
}
