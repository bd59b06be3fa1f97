/*
 * Drives the game from a saved profile through the loadout screens and checks what each button
 * changes: the header values, the fighter's texture, the save file and the player manager's
 * power-up counts. The save JSON given to GameHarness sets the level, the currencies, one owned
 * skin and the power-up stock, and the expected numbers follow from it. The steps run as one
 * sequence because each starts from the screen and state the one before left.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace JALRATRA.Tests
{
    public class LoadoutTests
    {
        /// <summary>
        /// Path under the loadout fighter to the skinned mesh whose material texture names the
        /// outfit being worn.
        /// </summary>
        const string MeshPath = "BelvitoNew_LowRes:Belvito_Rig_TopNode_g/BelvitoNew_LowRes:Belvito/BelvitoNew_LowRes:ZBrushPolyMesh3D";

        /// <summary>
        /// Looks the fighter up on every call, so it reads whatever texture the current screen has
        /// put on.
        /// </summary>
        static Texture FighterTexture() =>
            GameObject.Find("BelvitoLoadout_NewBelvito").transform.Find(MeshPath).GetComponent<SkinnedMeshRenderer>().material.mainTexture;

        [Fact]
        public void PlayOpensTheLoadoutWhereOutfitsPowerUpsAndBackWorkThenPlayAsksForTheFight()
        {
            using (GameHarness game = new GameHarness("{\"level\":6,\"expirience\":120,\"gems\":300,\"ko\":500,\"isTutorialCompleted\":true,\"isFirstStart\":false,\"isFirstShopEnter\":false,\"isGetArgeelaSkin\":true,\"healthUpPowerup\":4,\"shieldUpPowerup\":1}"))
            {
                game.StartToMainMenu();
                game.Do("click Buttom_Play", "wait 1");
                Assert.Equal("6", GameHarness.TextAt("LoadOutMenuPage(Clone)/TopCenter_Panel/Text_LevelValue"));
                Assert.Equal("120/4000", GameHarness.TextAt("LoadOutMenuPage(Clone)/TopCenter_Panel/Text_LevelScore"));
                Assert.Equal("300", GameHarness.TextAt("LoadOutMenuPage(Clone)/TopRight_Panel/Text_GemsScore"));
                Assert.Equal("KO: 500", GameHarness.TextAt("LoadOutMenuPage(Clone)/TopRight_Panel/Text_GloveScore"));

                // An owned outfit is selected and saved; a locked one's Buy opens the shop at it.
                game.Do("click Item_Clothes1/Button_Select");
                // Item_Clothes1 is the skin the save marks as owned; selecting it sets texture
                // index 6 in the manager and writes the same value to the save file straight away,
                // with no quit needed.
                Assert.Equal(6, GameHarness.Get<IPlayerManager>().GetCurrentTexture);
                Assert.Equal("Belvito_Game_Argeela_Diffuse", FighterTexture().name);
                Assert.Equal(6, (int)JObject.Parse(File.ReadAllText(game.SaveFile))["currentTexture"]);
                game.Do("click Item_Clothes2/Button_Buy");
                Assert.False(GameHarness.Shown("LoadOutClothesPopup(Clone)"));
                Assert.True(GameHarness.Shown("ShopItemsPopup(Clone)/Panel_SuperShaolin/Button_Buy"));
                // The locked outfit is worn while the shop is open, so the next block can check
                // that it comes off again.
                Assert.Equal("Belvito_Game_SuperShaolin_Diffuse", FighterTexture().name);

                // Back from the shop returns to the clothes and puts the chosen outfit back on.
                game.Do("click Panel_Assets", "click Botton_ArrowRight", "click Panel_GamesItem2/Button_PayNow", "click Button_Back");
                Assert.False(GameHarness.Shown("ShopBottomPanel(Clone)"));
                Assert.True(GameHarness.Shown("LoadOutClothesPopup(Clone)"));
                Assert.Equal("Belvito_Game_Argeela_Diffuse", FighterTexture().name);

                // Power-ups move between stock and loadout within the stock and the cap of 3.
                game.Do("click Buttom_Next");
                Assert.Equal("24", GameHarness.TextAt("Health_Panel/Text_HealthScore"));
                // Trace: the health stock reads 24, and four Plus clicks move three before the cap
                // of 3 stops them, leaving 21 in stock and 3 loaded; a shield stock of 1 lets only
                // one of the two Plus clicks through.
                for (int i = 0; i < 4; i++) game.Do("click Health_Panel/Buttom_Plus");
                game.Do("click Shield_Panel/Buttom_Plus", "click Shield_Panel/Buttom_Plus");
                Assert.Equal("21", GameHarness.TextAt("Health_Panel/Text_HealthScore"));
                Assert.Equal("3", GameHarness.TextAt("Image_HealthScoreBackground/Text_HealthScore"));
                Assert.Equal("0", GameHarness.TextAt("Shield_Panel/Text_HealthScore"));
                Assert.Equal("1", GameHarness.TextAt("Image_ShieldScoreBackground/Text_HealthScore"));
                // One health Minus returns a power-up (22 in stock, 2 loaded); the second shield
                // Minus finds the loadout empty and changes nothing, leaving 1 and 0.
                game.Do("click Health_Panel/Buttom_Minus", "click Shield_Panel/Buttom_Minus", "click Shield_Panel/Buttom_Minus");
                IPlayerManager player = GameHarness.Get<IPlayerManager>();
                Assert.Equal((22, 2, 1, 0), (player.GetAllHealthUp, player.GetCurrentHealthUp, player.GetAllShieldUp, player.GetCurrentShieldhUp));

                // Back from the power-ups goes to the clothes, from the clothes to the menu.
                game.Do("click Button_Back");
                Assert.False(GameHarness.Shown("LoadOutPowerUpPopup(Clone)"));
                Assert.True(GameHarness.Shown("LoadOutClothesPopup(Clone)"));
                game.Do("click Button_Back", "wait 1");
                Assert.True(GameHarness.Shown("MainMenuPage(Clone)"));

                // Reaching the power-up popup again takes Play, a one-second wait for the loadout
                // page, then Next; its Play switches the state manager to GAME.
                game.Do("click Buttom_Play", "wait 1", "click Buttom_Next", "click LoadOutPowerUpPopup(Clone)/Buttom_Play");
                Assert.Equal(Enumerators.ApplicationState.GAME, GameHarness.Get<IStateManager>().State);
            }
        }
    }
}
