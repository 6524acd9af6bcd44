/*
 * Checks what the player wears in a level for each saved costume index and the perks that come
 * with it. It also covers the costume carousel and page navigation in the main menu, and the lock
 * on closed costumes. Level loads a scene and keeps the player and the broom, balloon and antenna
 * objects in fields. Wear then opens an index if asked, selects it, asks CostumeSelector to
 * reselect and lets a frame pass. Costume reads the name of the player's first child, which is the
 * costume instance.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CostumeTests : EngineTest
{
    GameObject player, broom, balloon, antenna;

    void Level(string scene)
    {
        Load(scene);
        player = GameObject.Find("Player");
        Transform gameLayer = GameObject.Find("gameLayer").transform;
        // The crates are found through gameLayer with FindChild because GameObject.Find does not
        // return inactive objects, and one of these is always hidden.
        broom = gameLayer.FindChild("broomCrate").gameObject;
        balloon = gameLayer.FindChild("ballonCrate").gameObject;
        antenna = GameObject.FindGameObjectWithTag("AntennBody");
    }

    void Wear(int index, bool open = true)
    {
        if (open)
            Opener.openAccessLevel(index);
        CostumeSelector.setCurrentCostumeIndex(index);
        player.GetComponent<CostumeSelector>().reselectCostume();
        Host.Frames(1);
    }

    /// <summary>
    /// The costume instance is the player's first child, named after its prefab with "(Clone)".
    /// </summary>
    string Costume { get { return player.transform.GetChild(0).name; } }

    /// <summary>The menu with its settings panel opened: the costume carousel.</summary>
    static Transform Carousel()
    {
        Load("MainMenuScene");
        // The carousel exists only once the settings panel has been shown and a frame has run.
        GameObject.Find("Canvas").transform.FindChild("settings").GetComponent<SettingsMenuHandler>().showSettings();
        Host.Frames(1);
        return GameObject.Find("costumeList").transform;
    }

    [Fact]
    public void TheSavedCostumeIsPutOnWithItsPerks()
    {
        Level("CityScene");
        ScoreHandler scores = player.GetComponent<ScoreHandler>();
        Assert.Equal("Standard(Clone)", Costume);
        Assert.Equal(1, player.transform.childCount);
        // In the standard costume the balloon crate is shown, the broom is hidden and the antenna
        // collides.
        Assert.True(balloon.activeSelf && !broom.activeSelf && antenna.GetComponent<EdgeCollider2D>().enabled);
        // Index 4 doubles coins. Index 5 puts coins back to 1 and doubles energy. Index 6 swaps
        // the balloon for the broom. Index 7 hides both and turns the antenna's collider off.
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
        // Index 3 is selected without being opened, so the player falls back to Standard and index
        // 1 is saved.
        Wear(3, open: false);
        Assert.Equal("Standard(Clone)", Costume);
        Assert.Equal(1, CostumeSelector.getCurrentCostumeIndex());

        // The winter scene dresses the cat as Santa whatever the saved costume is.
        Level("WinterCityScene");
        Assert.Equal("Santa(Clone)", Costume);
        Assert.True(antenna.GetComponent<EdgeCollider2D>().enabled);
        Level("CityScene");
        Assert.Equal("Standard(Clone)", Costume);

        // Loaded from the save, index 7 turns off the collider of every antenna, not only the
        // first one found.
        Opener.openAccessLevel(7);
        CostumeSelector.setCurrentCostumeIndex(7);
        Level("CityScene");
        Assert.Equal("Ghost1(Clone)", Costume);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("AntennBody"));
        Assert.All(GameObject.FindGameObjectsWithTag("AntennBody"), a => Assert.False(a.GetComponent<EdgeCollider2D>().enabled));
    }

    [Fact]
    public void TheCarouselEnlargesTheNearestSnapsItToTheCentreAndSavesAnOpenCostumeOnly()
    {
        Transform list = Carousel();
        Transform pinkBow = list.GetChild(2);
        // Shifting the list leaves the third item 0.4 from the centre. Its scale is then 0.6 + 0.4
        // × (1 - 0.4 / 2) = 0.92, while a far item stays at the base of 0.6.
        list.position = new Vector3(-3.6f, list.position.y, 0);
        Host.Frames(1);
        Assert.Equal(0.6f + 0.4f * (1 - 0.4f / 2), pinkBow.localScale.x, 3);
        Assert.Equal(0.6f, list.GetChild(0).localScale.x, 3);
        // After a drag ends, 300 frames let the nearest item slide to x 0 and grow to full scale.
        list.GetComponent<SelectorHandler>().OnDragOver();
        Host.Frames(300);
        Assert.Equal(0f, pinkBow.position.x, 2);
        Assert.Equal(1f, pinkBow.localScale.x, 3);

        // The centred costume is closed, so saving keeps index 1. Once index 3 is opened, the same
        // save stores 3.
        list.GetComponent<SelectorHandler>().saveSelection();
        Assert.Equal(1, CostumeSelector.getCurrentCostumeIndex());
        Opener.openAccessLevel(3);
        list.GetComponent<SelectorHandler>().saveSelection();
        Assert.Equal(3, CostumeSelector.getCurrentCostumeIndex());
    }

    [Fact]
    public void TheSnapNavigationMovesItsDotsAndArrowsAndSteps()
    {
        Load("MainMenuScene");
        var snap = GameObject.Find("pageList").GetComponent<SnapNavSelectorHandler>();
        GameObject prev = snap.prevButton, next = snap.nextButton;
        Transform dots = snap.snapNavPanel.transform;
        Host.Frames(1);
        // The first page is saved on start, and the previous arrow is hidden on it.
        Assert.Equal("page0", PlayerPrefs.GetString("snapSelection"));
        Assert.False(prev.activeSelf);
        Assert.True(next.activeSelf);
        snap.moveNext();
        Host.Frames(2);
        Assert.Equal("page1", PlayerPrefs.GetString("snapSelection"));
        Assert.True(prev.activeSelf && next.activeSelf);
        // Only the current page's dot shows its "Full" child.
        Assert.True(dots.GetChild(1).FindChild("Full").gameObject.activeSelf);
        Assert.False(dots.GetChild(0).FindChild("Full").gameObject.activeSelf);
        // After a second step the next arrow hides, so this page is the last.
        snap.moveNext();
        Host.Frames(2);
        Assert.True(prev.activeSelf && !next.activeSelf);
        snap.movePrevious();
        Host.Frames(2);
        Assert.Equal("page1", PlayerPrefs.GetString("snapSelection"));
    }

    [Fact]
    public void ALockedCostumeShowsItsLockUntilUnlocked()
    {
        Transform item = Carousel().FindChild("Vampire");
        Assert.True(item.FindChild("Lock").gameObject.activeSelf);
        Assert.False(item.GetComponent<Button>().enabled);
        // Unlocking opens index 5, hides both the lock and the unlock button, and enables the
        // button.
        item.GetComponent<ElementHandler>().unlockThis();
        Assert.True(Opener.isOpened(5));
        Assert.False(item.FindChild("Lock").gameObject.activeSelf);
        Assert.False(item.FindChild("UnlockButton").gameObject.activeSelf);
        Assert.True(item.GetComponent<Button>().enabled);
    }
}
