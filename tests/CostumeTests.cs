using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CostumeTests : EngineTest
{
    GameObject player, broom, balloon, antenna;

    void Scene()
    {
        Scenes.Salt();
        GameObject gameLayer = Scenes.Make("gameLayer");
        broom = Scenes.Under(gameLayer, "broomCrate");
        balloon = Scenes.Under(gameLayer, "ballonCrate");
        antenna = Scenes.Make("antenna", typeof(EdgeCollider2D));
        antenna.tag = "AntennBody";
        player = Scenes.Player(typeof(PlayerHandler));
    }

    void Wear(int index, bool open = true)
    {
        if (open)
            Opener.openAccessLevel(index);
        CostumeSelector.setCurrentCostumeIndex(index);
        player.GetComponent<CostumeSelector>().reselectCostume();
        Host.Frames(1);
    }

    string Costume { get { return player.transform.GetChild(0).name; } }

    [Fact]
    public void TheSavedCostumeIsPutOnWithItsPerks()
    {
        Host.Build(Scene);
        Host.Frames(1);
        ScoreHandler scores = player.GetComponent<ScoreHandler>();
        Assert.Equal("Standard(Clone)", Costume);
        Assert.Equal(1, player.transform.childCount);
        Assert.True(balloon.activeSelf && !broom.activeSelf && antenna.GetComponent<EdgeCollider2D>().enabled);
        Wear(4);
        Assert.Equal("MoneyMaker(Clone)", Costume);
        Assert.Equal(2, scores.CoinKoeff);
        Wear(5);
        Assert.Equal(1, scores.CoinKoeff);
        Assert.Equal(2, scores.EnergyKoeff);
        Wear(6);
        Assert.Equal("Witch(Clone)", Costume);
        Assert.True(broom.activeSelf && !balloon.activeSelf);
        Wear(7);
        Assert.False(antenna.GetComponent<EdgeCollider2D>().enabled);
        Assert.False(broom.activeSelf || balloon.activeSelf);
        Wear(3, open: false);
        Assert.Equal("Standard(Clone)", Costume);
        Assert.Equal(1, CostumeSelector.getCurrentCostumeIndex());

        Host.Scene("WinterCityScene", Scene);
        SceneManager.LoadScene("WinterCityScene");
        Host.Frames(1);
        Assert.Equal("Santa(Clone)", Costume);
        Assert.True(antenna.GetComponent<EdgeCollider2D>().enabled);
        Host.Scene("CityScene", Scene);
        SceneManager.LoadScene("CityScene");
        Host.Frames(1);
        Assert.Equal("Standard(Clone)", Costume);
    }

    static GameObject Carousel(System.Type handler, string[] items)
    {
        Scenes.Make("Main Camera", typeof(Camera)).tag = "MainCamera";
        GameObject list = Scenes.Under(Scenes.Make("scroll", typeof(ScrollRect)), "list", handler);
        for (int i = 0; i < items.Length; i++)
        {
            GameObject item = Scenes.Under(list, items[i], typeof(Button), typeof(ElementHandler));
            item.transform.localPosition = new Vector3(2 * i, 0, 0);
            item.GetComponent<ElementHandler>().costumeIndex = i + 1;
            Scenes.Under(item, "Lock");
        }
        return list;
    }

    [Fact]
    public void TheCarouselEnlargesTheNearestSnapsItToTheCentreAndSavesAnOpenCostumeOnly()
    {
        GameObject list = null;
        Host.Build(() =>
        {
            Scenes.Salt();
            list = Carousel(typeof(CostumeSelectorHandler), new[] { "a", "b", "c", "d" });
        });
        Host.Frames(1);
        Transform c = list.transform.GetChild(2);
        list.transform.position = new Vector3(-3.6f, 0, 0);
        Host.Frames(1);
        Assert.Equal(0.6f + 0.4f * (1 - 0.4f / 1.5f), c.localScale.x, 3);
        Assert.Equal(0.6f, list.transform.GetChild(0).localScale.x, 3);
        list.GetComponent<SelectorHandler>().OnDragOver();
        Host.Frames(300);
        Assert.Equal(0f, c.position.x, 2);
        Assert.Equal(1f, c.localScale.x, 3);

        list.GetComponent<SelectorHandler>().saveSelection();
        Assert.Equal(1, CostumeSelector.getCurrentCostumeIndex());
        Opener.openAccessLevel(3);
        list.GetComponent<SelectorHandler>().saveSelection();
        Assert.Equal(3, CostumeSelector.getCurrentCostumeIndex());
    }

    [Fact]
    public void TheSnapNavigationMovesItsDotsAndArrowsAndSteps()
    {
        GameObject list = null, prev = null, next = null, dots = null;
        Host.Build(() =>
        {
            Scenes.Salt();
            list = Carousel(typeof(SnapNavSelectorHandler), new[] { "a", "b", "c" });
            dots = Scenes.Make("dots");
            for (int i = 0; i < 3; i++)
                Scenes.Under(Scenes.Under(dots, "dot" + i), "Full");
            var nav = list.GetComponent<SnapNavSelectorHandler>();
            nav.snapNavPanel = dots;
            nav.prevButton = prev = Scenes.Make("prev");
            nav.nextButton = next = Scenes.Make("next");
        });
        var snap = list.GetComponent<SnapNavSelectorHandler>();
        Host.Frames(2);
        Assert.Equal("a", PlayerPrefs.GetString("snapSelection"));
        Assert.False(prev.activeSelf);
        Assert.True(next.activeSelf);
        snap.moveNext();
        Host.Frames(2);
        Assert.Equal("b", PlayerPrefs.GetString("snapSelection"));
        Assert.True(prev.activeSelf && next.activeSelf);
        Assert.True(dots.transform.GetChild(1).FindChild("Full").gameObject.activeSelf);
        Assert.False(dots.transform.GetChild(0).FindChild("Full").gameObject.activeSelf);
        snap.moveNext();
        Host.Frames(2);
        Assert.True(prev.activeSelf && !next.activeSelf);
        snap.movePrevious();
        Host.Frames(2);
        Assert.Equal("b", PlayerPrefs.GetString("snapSelection"));
    }

    [Fact]
    public void ALockedCostumeShowsItsLockUntilUnlocked()
    {
        GameObject item = null;
        Host.Build(() =>
        {
            Scenes.Salt();
            item = Scenes.Make("item", typeof(Button), typeof(ElementHandler));
            item.GetComponent<ElementHandler>().costumeIndex = 5;
            Scenes.Under(item, "Lock");
            Scenes.Under(item, "UnlockButton");
        });
        Host.Frames(1);
        Assert.True(item.transform.FindChild("Lock").gameObject.activeSelf);
        Assert.False(item.GetComponent<Button>().enabled);
        item.GetComponent<ElementHandler>().unlockThis();
        Assert.True(Opener.isOpened(5));
        Assert.False(item.transform.FindChild("Lock").gameObject.activeSelf);
        Assert.False(item.transform.FindChild("UnlockButton").gameObject.activeSelf);
        Assert.True(item.GetComponent<Button>().enabled);
    }
}
