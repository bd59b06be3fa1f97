/*
 * Exercises the shop from saved profiles: belt pieces and boosts bought with KO, skins bought with
 * gems, and gem packs passed on to the store. Each purchase is checked in three places: the player
 * manager's balances, the GameHarness.Data flags and the save file on disk. The first test runs
 * one long sequence in which each step depends on the balances the last one left. The second
 * starts at level 10 with pieces already owned, to check the level locks, buying with an exact
 * balance and the belt rule.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace JALRATRA.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Path prefix of the red belt's piece panels inside the belts popup.
        /// </summary>
        const string Red = "Panel_Red/Panel_Settings/";

        /// <summary>
        /// Re-reads the save file on every call, so it shows what has been written so far.
        /// </summary>
        static JObject Saved(GameHarness game) => JObject.Parse(File.ReadAllText(game.SaveFile));

        [Fact]
        public void ShopSellsBeltPiecesSkinsAndBoostsAndSendsPacksToTheStore()
        {
            using (GameHarness game = new GameHarness("{\"level\":6,\"gems\":300,\"ko\":1000,\"isTutorialCompleted\":true,\"isFirstStart\":false,\"healthUpPowerup\":0,\"shieldUpPowerup\":0}"))
            {
                game.StartToMainMenu();
                game.Do("click Buttom_Shop", "wait 1");
                // The text is built with the n0 format, so the check holds whatever number
                // separators the test culture uses.
                Assert.Equal("KO: " + string.Format("{0:n0}", 1000), GameHarness.TextAt("LoadOutMenuPage(Clone)/TopRight_Panel/Text_GloveScore"));
                Assert.True(GameHarness.Shown("ShopFirstEnterPopup(Clone)/Button_Exit"));
                game.Do("click ShopFirstEnterPopup(Clone)/Button_Exit");
                Assert.False(GameHarness.Shown("ShopFirstEnterPopup(Clone)"));

                // The three red pieces for KO award the red belt; the award plays on the fighter in the clothes.
                game.Do("click " + Red + "Panel_Shorts/Panel_PayNow/Button_PayNow", "click " + Red + "Panel_Glove/Panel_PayNow/Button_PayNow");
                Assert.True(GameHarness.Shown(Red + "Panel_Glove/Image_Yes"));
                Assert.False(GameHarness.Data.isGetRedBelt);
                game.Do("click " + Red + "Panel_Shoes/Panel_PayNow/Button_PayNow");
                // The three pieces together took KO from 1000 down to 550.
                Assert.Equal(550, GameHarness.Get<IPlayerManager>().GetKo);
                Assert.True(GameHarness.Data.isGetRedBelt);
                // Each purchase is saved with what it bought, not only with what it cost.
                Assert.True((bool)Saved(game)["isGetRedShoes"]);
                GameObject fighter = GameObject.Find("BelvitoLoadout_NewBelvito");
                // Completing a belt moves from the shop to the clothes page and plays Belt_Win
                // with the belt object shown in its fire texture; 4.5 s later, the belt is hidden
                // again.
                Assert.Equal("Belt_Win", fighter.GetComponent<Animator>().CurrentState);
                Transform belt = fighter.transform.Find("greenBelt_lowPoly_Rig1:Belt_Rig_TopNode_g");
                Assert.True(belt.gameObject.activeSelf);
                Assert.All(belt.GetComponentsInChildren<SkinnedMeshRenderer>(), r => Assert.Equal("Fire_Belt_Diffuse", r.material.mainTexture.name));
                Assert.False(GameHarness.Shown("ShopBottomPanel(Clone)"));
                Assert.True(GameHarness.Shown("Belt_Clothes1/Button_Select"));
                game.Do("wait 4.5");
                Assert.False(belt.gameObject.activeSelf);

                // Skins for gems, moved through by arrows and swipes; one too dear is refused.
                game.Do("click Item_Clothes1/Button_Buy", "click Panel_Argeela/Button_Buy");
                Assert.Equal(250, GameHarness.Get<IPlayerManager>().GetGems);
                Assert.True(GameHarness.Data.isGetArgeelaSkin);
                Assert.True((bool)Saved(game)["isGetArgeelaSkin"]);
                Assert.False(GameHarness.Shown("Panel_Argeela/Button_Buy"));
                // One arrow and three swipes, two in one direction and one back, must land on the
                // King panel.
                game.Do("click Botton_ArrowRight", "swipe 900 360 300 360", "swipe 900 360 300 360", "swipe 300 360 900 360");
                Assert.True(GameHarness.Shown("Panel_King/Button_Buy"));
                // Future costs more than the 250 gems left, so the buy changes neither the gems
                // nor the flag.
                game.Do("click Botton_ArrowRight", "click Panel_Future/Button_Buy");
                Assert.Equal(250, GameHarness.Get<IPlayerManager>().GetGems);
                Assert.False(GameHarness.Data.isGetFutureSkin);

                // The tabs switch; boosts for KO and for gems; a pack goes to the store, which answers unpaid.
                game.Do("click Panel_Belts");
                Assert.False(GameHarness.Shown("ShopItemsPopup(Clone)"));
                Assert.True(GameHarness.Shown("ShopBeltsPopup(Clone)"));
                game.Do("click Panel_Assets", "click Botton_ArrowRight");
                Assert.False(GameHarness.Shown("ShopBeltsPopup(Clone)"));
                // Four boosts bought from zero stock: health and shield each end at 21, gems go
                // from 250 to 225 and KO from 550 to 50, and the save file holds the new stock.
                game.Do("click Panel_GamesItem1/Button_PayNow", "click Panel_GamesItem2/Button_PayNow", "click Panel_GamesItem3/Button_PayNow", "click Panel_GamesItem4/Button_PayNow");
                IPlayerManager player = GameHarness.Get<IPlayerManager>();
                Assert.Equal((21, 21, 225L, 50L), (player.GetAllHealthUp, player.GetAllShieldUp, player.GetGems, player.GetKo));
                Assert.Equal((21, 21), ((int)Saved(game)["healthUpPowerup"], (int)Saved(game)["shieldUpPowerup"]));
                // A gem pack is handed to the store; the please-wait popup closes once the store
                // answers, and because the answer is unpaid by default, nothing is granted.
                game.Do("click Botton_ArrowRight", "click Panel_ShopGems/Panel_Settings/Panel_GamesItem4/Button_Buy");
                Assert.True(GameHarness.Shown("PleaseWaitPopup(Clone)"));
                game.Do("wait 1.5");
                Assert.False(GameHarness.Shown("PleaseWaitPopup(Clone)"));
                Assert.Equal(225, player.GetGems);

                // The first-visit note shows once; what was bought is saved.
                game.Do("click Button_Back", "wait 1", "click Buttom_Shop", "wait 1");
                Assert.False(GameHarness.Shown("ShopFirstEnterPopup(Clone)"));
                game.Do("quit");
                JObject saved = JObject.Parse(File.ReadAllText(game.SaveFile));
                Assert.True((bool)saved["isGetArgeelaSkin"] && (bool)saved["isGetRedBelt"] && !(bool)saved["isFirstShopEnter"]);
                Assert.Equal((225, 50), ((int)saved["gems"], (int)saved["ko"]));
            }
        }

        /// <summary>
        /// Levels lock belt colours and belt outfits; a balance equal to the price is enough; a belt
        /// needs all three pieces, and the belts owned raise the KO price of boosts.
        /// </summary>
        [Fact]
        public void PricesLevelLocksAndBeltRules()
        {
            using (GameHarness game = new GameHarness("{\"level\":10,\"gems\":50,\"ko\":350,\"isTutorialCompleted\":true,\"isFirstStart\":false,\"isFirstShopEnter\":false,"
                + "\"isGetRedTrousers\":true,\"isGetRedGlowes\":true,\"isGetRedShoes\":true,\"isGetBlueTrousers\":true,\"isGetBlueGlowes\":true}"))
            {
                game.StartToMainMenu();
                game.Do("click Buttom_Shop", "wait 1", "click Botton_ArrowRight");
                // Opening the shop awards the red belt from the three saved red pieces; blue has
                // only two pieces and stays unawarded.
                Assert.True(GameHarness.Data.isGetRedBelt);
                Assert.False(GameHarness.Data.isGetBlueBelt);
                // At level 10, blue pieces are on sale, with no unlock text and an active button;
                // yellow shows its unlock text and its buying is disabled.
                Assert.False(GameHarness.Shown("Panel_Blue/Text_UnlockOn"));
                Assert.True(PlayerHost.Find("Panel_Blue/Panel_Settings/Panel_Shoes/Panel_PayNow/Button_PayNow").GetComponent<UnityEngine.UI.Button>().interactable);
                game.Do("click Botton_ArrowRight");
                Assert.True(GameHarness.Shown("Panel_Yellow/Text_UnlockOn"));
                Assert.False(PlayerHost.Find("Panel_Yellow/Panel_Settings/Panel_Shoes/Panel_PayNow/Button_PayNow").GetComponent<UnityEngine.UI.Button>().interactable);

                // With the red belt the KO boosts cost 200 + 100 * 2 and 100 + 100 * 2.
                game.Do("click Panel_Assets", "click Botton_ArrowRight");
                Assert.Equal("400", GameHarness.TextAt("Panel_GamesItem1/Text_GemsScore"));
                Assert.Equal("300", GameHarness.TextAt("Panel_GamesItem3/Text_GemsScore"));
                // 400 is more than the 350 KO held, so the buy is refused and KO stays the same.
                game.Do("click Panel_GamesItem1/Button_PayNow");
                Assert.Equal(350, GameHarness.Get<IPlayerManager>().GetKo);
                // Argeela at 50 with exactly 50 gems succeeds and leaves 0, showing that an equal
                // balance is enough.
                game.Do("click Panel_Items", "click Botton_ArrowRight", "click Panel_Argeela/Button_Buy");
                Assert.Equal(0, GameHarness.Get<IPlayerManager>().GetGems);
                Assert.True(GameHarness.Data.isGetArgeelaSkin);

                // Belt outfit n unlocks at level 5 * n; an outfit is owned with all three pieces.
                game.Do("click Button_Back", "wait 1", "click Buttom_Play", "wait 1");
                // Trace at level 10: outfit 1 (red, all pieces owned) is selectable, outfit 2
                // unlocks at 10 so its Buy is active, and outfit 3 needs 15 so its Buy is
                // disabled.
                Assert.True(GameHarness.Shown("Belt_Clothes1/Button_Select"));
                Assert.True(PlayerHost.Find("Belt_Clothes2/Button_Buy").GetComponent<UnityEngine.UI.Button>().interactable);
                Assert.False(PlayerHost.Find("Belt_Clothes3/Button_Buy").GetComponent<UnityEngine.UI.Button>().interactable);
                Assert.True(GameHarness.Shown("Item_Clothes1/Button_Select"));
            }
        }
    }
}
