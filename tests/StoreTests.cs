/*
 * Checks the gem purchase flow against the store's billing answer, which the tests set with
 * AnswerPaidForTest and which is unpaid by default. An unpaid answer must leave the gems and the
 * save file untouched, while a paid one grants the gems and saves them. Purchase callbacks run
 * only for paid answers.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JALRATRA.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Exact save text, compared character for character to show that unpaid buys never rewrite
        /// the file.
        /// </summary>
        const string Save = "{\"isFirstStart\":false,\"gems\":0}";
        const string Buy50 = "click Panel_GamesItem1/Button_Buy";

        [Fact]
        public void BuyingGemsWaitsForTheStoreAndGrantsThemOnlyWhenPaid()
        {
            using (GameHarness game = new GameHarness(Save))
            {
                game.StartToMainMenu();
                game.Do("click Buttom_PlusGems");
                Assert.Equal("£0.79", GameHarness.TextAt("Panel_GamesItem1/Button_Buy/Text_Price"));
                for (int i = 0; i < 2; i++)
                {
                    // The popup is up at 0.5 s and closed by 1.1 s, so the store answers in
                    // between.
                    game.Do(Buy50, "wait 0.5");
                    Assert.True(GameHarness.Shown("PleaseWaitPopup(Clone)"));
                    game.Do("wait 0.6");
                    Assert.False(GameHarness.Shown("PleaseWaitPopup(Clone)"));
                    Assert.Equal("0", GameHarness.TextAt("Text_GemsScore"));
                    Assert.Equal(Save, File.ReadAllText(game.SaveFile));
                }

                Store.BillingService.AnswerPaidForTest(true);
                game.Do(Buy50, "wait 1.1");
                Assert.False(GameHarness.Shown("PleaseWaitPopup(Clone)"));
                Assert.Equal("50", GameHarness.TextAt("Text_GemsScore"));
                Assert.Equal(50, (int)JObject.Parse(File.ReadAllText(game.SaveFile))["gems"]);

                Store.BillingService.AnswerPaidForTest(false);
                // Closing the please-wait popup before the store answers and leaving for the
                // minigame must not throw when the answer arrives, and it grants nothing.
                game.Do(Buy50, "click PleaseWaitPopup(Clone)/Button_Exit", "click BuyGemsPopUp(Clone)/Button_Exit", "click Buttom_MiniGame", "wait 2");
                Assert.True(GameHarness.Shown("MiniGameFirstStartPopup(Clone)"));
                Assert.DoesNotContain("Exception", game.Log.ToString());
                Assert.Equal(50, GameHarness.Data.gems);
            }
        }

        [Fact]
        public void TheCallbackRunsOnlyOnAPaidAnswerAndAMissingPriceIsTheNoPriceText()
        {
            using (GameHarness game = new GameHarness(Save))
            {
                game.StartToMainMenu();
                List<string> paid = new List<string>();
                InAppPurchasesManager store = InAppPurchasesManager.Instance;
                // This callback must never run, since the store answers unpaid.
                store.PurchaseProduct("sku.unpaid", (sku, price) => paid.Add(sku + " " + price));
                game.Do("wait 1.1");
                Store.BillingService.AnswerPaidForTest(true);
                store.PurchaseProduct("sku.paid", (sku, price) => paid.Add(sku + " " + price));
                game.Do("wait 1.1");
                // The paid callback receives the SKU and the price text.
                Assert.Equal(new[] { "sku.paid $ 0.0" }, paid);
                // A product with no known price gives the text $ 0.0.
                Assert.Equal("$ 0.0", store.GetPrice("com.example.boxerapp.50gems"));
            }
        }
    }
}
