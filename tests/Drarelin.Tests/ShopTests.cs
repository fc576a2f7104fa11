/*
 * Drives a new player through the island shop by clicks and taps and checks the coins, the stock
 * entries and the decorations' objects and materials. InShop is the common start: it opens the
 * shop with enough coins, and Buy finishes a purchase back on the island. The three tests then
 * cover buying a decoration, previewing and buying its colours, and keeping both over a restart.
 * Every helper reads the live GameController and ShopStock singletons, so a test sees the state
 * left by the clicks before it.
 */
using UnityEngine;
using Xunit;

namespace Drarelin.Tests
{
    public class ShopTests
    {
        static GameController Gc => GameController.instance;
        static CoinService Coins => Gc.services.GetService<CoinService>(true);
        /// <summary>
        /// List.Find gives the first entry with that shop name, or the default value when none
        /// matches.
        /// </summary>
        static ShopStockItem Stock(ShopItemNames name) => ShopStock.instance.stock.Find(s => s.ShopName == name);
        /// <summary>
        /// The popup must be ShopPop and also fully faded in, so a shop that is still appearing or
        /// fading out counts as hidden; with no active popup the null-conditional yields null and
        /// the check is false.
        /// </summary>
        static bool ShopShown => Gc.uiManager.popupManager.activePopup?.customAsset == "ShopPop" && Gc.uiManager.popupManager.group.alpha == 1;

        /// <summary>A new player on the island, given coins, taps the shop (the launch's popups closed on the way).</summary>
        static Game InShop()
        {
            Game game = Player.OnIsland();
            // The tests below rely on the balance covering a 100 000 plant and a 50 000 colour
            // while staying below the 500 000 colour and the telescope.
            Coins.AddCoins(ActivityName.Course, 200000, CountUpdateType.FORCE_UPDATE);
            // The && binds before the ||, so the wait ends only when ShopShown is true; each pass
            // clicks btn1 on any popup, or taps Boutique once back in StateNavigate, and the
            // trailing && false keeps these clicks from ending it.
            Player.Until(game, () => ShopShown || (Gc.uiManager.popupManager.hasActivePopup ? Program.Click("btn1") : Gc.IsInState<StateNavigate>() && Program.Run("tap Boutique")) && false, "the shop");
            return game;
        }

        /// <summary>Buys the item, waits for the tour to its decoration and back, and leaves the shop.</summary>
        static void Buy(Game game, string item)
        {
            Player.Click(game, item);
            // The shop must be seen hidden first, because right after the click it is still shown
            // and the next wait would pass at once.
            Player.Until(game, () => !ShopShown, "the tour");
            Player.Until(game, () => ShopShown, "the shop after the tour");
            Player.Click(game, "btn_close");
            // Only once the camera tween is over are the island's objects where the test can check
            // them.
            Player.Until(game, () => !Gc.cameraControl.isTweening, "the island");
        }

        [Fact]
        public void TheShopSellsDecorationsThatPopOnTheIsland()
        {
            using (Game game = InShop())
            {
                // Tapping the building moved the camera to the Boutique's point of view, and it
                // stays there while the shop is open.
                Assert.Equal(MapView.GetByName("Boutique").cameraPOV.position, Gc.camera.transform.position);
                Assert.Contains("button P_Plante_A: 100 000", game.Screen);
                Assert.Contains("button Maison_01 (off): " + "shop.locked".Translate(), game.Screen);

                double coins = Coins.COINS;
                // Click is true because the button was tapped, but the coins and the stock entry
                // below show that the purchase was refused.
                Assert.True(Program.Click("Telescope")); // 1 000 000 000 coins: too many
                Assert.Equal(coins, Coins.COINS);
                Assert.False(Stock(ShopItemNames.Telescope).IsBought());

                // The decoration's object is taken before buying; it stays inactive until the item
                // is bought.
                ShopItemWorldObject plant = Stock(ShopItemNames.P_Plante_A).refObject;
                Assert.False(plant.gameObject.activeSelf);
                Assert.True(Program.Click("P_Plante_A"));
                Assert.Equal(coins - 100000, Coins.COINS);
                // activeInHierarchy rather than activeSelf, so the plant and every parent it sits
                // under during its appearance must be active.
                Player.Until(game, () => plant.gameObject.activeInHierarchy && !ShopShown, "the tour to the plant");
                Player.Until(game, () => ShopShown, "the shop again");
                Assert.Contains("button P_Plante_A (off): " + "shop.bought".Translate(), game.Screen);
                Assert.Same(ShopStock.instance.transform, plant.transform.parent); // back from the appearance's pivot

                Player.Click(game, "btn_close");
                // Closing the shop hands control back to StateNavigate.
                Assert.True(Gc.IsInState<StateNavigate>());
            }
        }

        [Fact]
        public void ATapOnABoughtDecorationPreviewsAndBuysItsColours()
        {
            using (Game game = InShop())
            {
                Buy(game, "P_Plante_A");
                ShopStockItem plant = Stock(ShopItemNames.P_Plante_A);
                MeshRenderer look = plant.refObject.GetComponent<MeshRenderer>();
                // The material is kept so the end of the test can check that the very same
                // instance comes back after the previews.
                Material owned = look.sharedMaterial;
                // Tapping a bought decoration on the island opens its colour choice instead of the
                // shop.
                Program.Run("tap P_Plante_A");
                Player.Until(game, () => game.Screen.Contains("button Variant2"), "the colours");
                Assert.DoesNotContain("button Variant3", game.Screen); // the base colour and the two of the data

                Player.Click(game, "Variant1");
                // Choosing a colour previews it at once by swapping the diffuse texture, before
                // any payment.
                Assert.Equal("rose", look.sharedMaterial.GetTexture("_Diffuse_tex").name);
                Assert.Contains("button btn_buy: 50 000", game.Screen);
                double coins = Coins.COINS;
                Assert.True(Program.Click("btn_buy"));
                Assert.Equal(coins - 50000, Coins.COINS);
                // variantsBought holds indices: 0 is the base colour, owned with the item, and 1
                // is the colour just paid for.
                Assert.Equal(new[] { 0, 1 }, plant.variantsBought);
                Assert.True(ShopStock.instance.HasVariantsAvailable(ShopItemNames.P_Plante_A)); // the blue is left

                Player.Click(game, "Variant2"); // 500 000: too many
                // Variant0 is owned, so the buy button offers to select it instead of showing a
                // price.
                Player.Click(game, "Variant0");
                Assert.Contains("button btn_buy: " + "btn_select".Translate(TranslationFailDefault.WARNING), game.Screen);
                Player.Click(game, "Variant2"); // tried on, not bought, then left: the look from before comes back
                Assert.Equal("bleu", look.sharedMaterial.GetTexture("_Diffuse_tex").name);
                // Leaving through ShopVariantPop without buying returns to the island with the
                // owned look and currentVariant 0.
                Player.Click(game, "ShopVariantPop");
                Assert.True(Gc.IsInState<StateNavigate>());
                Assert.Same(owned, look.sharedMaterial);
                Assert.Equal(0, plant.currentVariant);
            }
        }

        [Fact]
        public void BoughtDecorationsAndColoursAreKeptOverARestart()
        {
            using (Game game = InShop())
            {
                Buy(game, "P_Plante_A");
                Program.Run("tap P_Plante_A");
                Player.Until(game, () => game.Screen.Contains("button Variant1"), "the colours");
                Player.Click(game, "Variant1");
                // The first btn_buy pays 50 000 for Variant1.
                Player.Click(game, "btn_buy");
                Player.Click(game, "btn_buy"); // the bought colour is chosen
                Assert.True(Gc.IsInState<StateNavigate>());

                // After the restart the state below can only come from what was saved.
                game.Restart();
                Player.Until(game, () => Gc.uiManager.getCurrentUIHandler() is UIHome, "the title screen");
                ShopStockItem plant = Stock(ShopItemNames.P_Plante_A);
                Assert.True(plant.refObject.gameObject.activeSelf);
                Assert.Equal(new[] { 0, 1 }, plant.variantsBought);
                Assert.Equal("rose", plant.refObject.GetComponent<MeshRenderer>().sharedMaterial.GetTexture("_Diffuse_tex").name);
                // P_Plante_B was never bought, so it must stay hidden; a restart doesn't show
                // every decoration.
                Assert.False(Stock(ShopItemNames.P_Plante_B).refObject.gameObject.activeSelf);
            }
        }
    }
}
