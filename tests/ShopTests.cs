/*
 * Tests drive the loot shop through the Game helper. Each one opens the scene with PlayerPrefs
 * seeded to 30 coins, character 2 unlocked and a chosen BestR. It then clicks shop buttons by
 * object name and checks the stored prefs, the UI state and the native calls recorded in
 * AndroidJavaObject.calls. The helpers Open, Amount and Select are shared by all the tests.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The loot shop's jobs on the example's scene.
public class ShopTests
{
    /// <summary>
    /// The theories use bestR to pick which reward counts as best: 0 makes it the skin and 1 makes
    /// it the trail.
    /// </summary>
    static LevelCompleteShopManager Open(float bestR = 0)
    {
        Game.Open(2, prefs: () =>
        {
            PlayerPrefs.SetInt("Coins", 30);
            PlayerPrefs.SetInt("UnlockedCH", 2);
            PlayerPrefs.SetFloat("BestR", bestR);
        });
        return Object.FindObjectOfType<LevelCompleteShopManager>();
    }

    /// <summary>
    /// Reads a chest's coin amount from the text at child 1 → child 0. int.Parse throws if that
    /// text is not a number.
    /// </summary>
    static int Amount(GameObject chest) => int.Parse(chest.transform.GetChild(1).GetChild(0).GetComponent<Text>().text);

    static void Select(int chest)
    {
        Game.Click("LevelCompleteShop", "SelectButton", chest.ToString());
        // Advancing 70 frames gives the chest time to open before any assertion reads its result.
        Game.Frames(70);
    }

    [Fact]
    public void StartShowsTheCoinsTheChestAmountsAndTheUnlockedCharacter()
    {
        LevelCompleteShopManager shop = Open();
        Assert.Equal("30", shop.Coinstext.text);
        Assert.All(shop.Buttons, b => Assert.Contains(Amount(b), new[] { 5, 10, 15, 20, 25 }));
        // The camera should sit on player 2, the character that UnlockedCH = 2 unlocked.
        Assert.Equal(shop.players[2].transform.position.x, shop.Camera.transform.position.x);
    }

    [Theory]
    [InlineData(0, "BestSkin", "BestTrail")]
    [InlineData(1, "BestTrail", "BestSkin")]
    public void TheLootButtonOpensTheShopWithTheBestRewardOnce(float bestR, string best, string other)
    {
        LevelCompleteShopManager shop = Open(bestR);
        PlayerPrefs.SetInt("Keys", 2);
        // Setting timeScale to 0 here lets the assertion below show that the loot button puts it
        // back to 1.
        Time.timeScale = 0;
        Game.Click("LevelCompleteShop", "GetMyLoot");

        Assert.Equal(0, PlayerPrefs.GetInt("Keys"));
        Assert.Equal(1f, Time.timeScale);
        Assert.NotNull(GameObject.Find(best));
        Assert.Null(GameObject.Find(other));
        // BestTrail should show trais[1] only when BestR is 1.
        Assert.Equal(bestR == 1, shop.BestTrail.GetComponent<Image>().sprite == shop.trais[1]);

        // Once the reward is hidden, it must still be absent a frame later.
        GameObject.Find(best).SetActive(false);
        Game.Frames(1);
        Assert.Null(GameObject.Find(best));
    }

    [Theory]
    [InlineData(0, "UnlockedCH", 3, 2)]
    [InlineData(1, "UnlockedTr", 1, 3)]
    public void EachChestTakesAKeyAndGivesTheBestRewardOrItsCoins(float bestR, string unlocked, int unlockedAfter, int shown)
    {
        LevelCompleteShopManager shop = Open(bestR);
        Game.Click("LevelCompleteShop", "GetMyLoot");
        // Nine chests are opened. At i = 0, 3 and 6 the video callback adds three keys, which is
        // enough to open all nine.
        for (int i = 0; i < 9; i++)
        {
            if (i % 3 == 0) Game.Click("LevelCompleteShop", "MoreGift_CallBack");
            Select(i);
        }

        // The shown child is 2 for the skin and 3 for the trail. Exactly one chest should carry
        // the best reward.
        GameObject[] rewarded = shop.Buttons.Where(b => b.transform.GetChild(shown).gameObject.activeSelf).ToArray();
        Assert.Single(rewarded);
        Assert.Equal(unlockedAfter, PlayerPrefs.GetInt(unlocked));
        Assert.Equal(bestR + 1, PlayerPrefs.GetFloat("BestR"));
        // The expected coins are 30 plus the amounts of the eight chests that did not give the
        // best reward.
        Assert.Equal(30 + shop.Buttons.Except(rewarded).Sum(Amount), PlayerPrefs.GetInt("Coins"));
        Assert.Equal(PlayerPrefs.GetInt("Coins").ToString(), shop.Coinstext.text);
        Assert.All(shop.Buttons, b => Assert.False(b.GetComponent<Button>().interactable));
    }

    [Fact]
    public void WithNoKeyLeftNoChestOpensAndAVideoGivesThreeMoreTwice()
    {
        LevelCompleteShopManager shop = Open();
        Game.Click("LevelCompleteShop", "GetMyLoot");
        // Each round spends three keys and then selects an extra chest (8, 7, then 6) with no key
        // left. That extra select must leave the coins unchanged.
        for (int round = 0; round < 3; round++)
        {
            for (int i = 0; i < 3; i++) Select(3 * round + i);
            Assert.All(shop.keys, k => Assert.False(k.activeSelf));
            // The Get3xButton is offered only in rounds 0 and 1, so the video is available twice.
            Assert.Equal(round < 2, GameObject.Find("Get3xButton") != null);
            int coins = PlayerPrefs.GetInt("Coins");
            Select(8 - round);
            Assert.Equal(coins, PlayerPrefs.GetInt("Coins"));

            Game.Click("LevelCompleteShop", "GetThreeReward");
            Assert.Equal("MoreGift", AndroidJavaObject.calls.Last());
            Game.Click("LevelCompleteShop", "MoreGift_CallBack");
            Assert.All(shop.keys, k => Assert.True(k.activeSelf));
            Assert.Null(GameObject.Find("Get3xButton"));
        }
    }

    [Fact]
    public void BackLoadsTheSceneAnew()
    {
        LevelCompleteShopManager shop = Open();
        Game.Click("LevelCompleteShop", "Back");
        Game.Frames(1);
        // Unity's overloaded == makes a destroyed object compare equal to null, so this shows the
        // scene was reloaded.
        Assert.True(shop == null);
        Assert.NotNull(Object.FindObjectOfType<LevelCompleteShopManager>());
    }

    [Fact]
    public void TheInstantLootButtonOpensTheShopAfterItsVideo()
    {
        Open();
        PlayerPrefs.SetInt("Keys", 2);
        Game.Click("LevelCompleteShop", "GetInstanLoot");
        // The video call is the only native call, and the panel stays hidden until its callback
        // arrives.
        Assert.Equal(new[] { "InstantLoot" }, AndroidJavaObject.calls);
        Assert.Null(GameObject.Find("LootPanel"));

        Game.Click("LevelCompleteShop", "InstantLoot_CallBack");
        Assert.Equal(0, PlayerPrefs.GetInt("Keys"));
        Assert.NotNull(GameObject.Find("LootPanel"));
        Assert.NotNull(GameObject.Find("EndPanel"));
    }
}
