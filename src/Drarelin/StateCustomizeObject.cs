/*
 * Lets the player preview, buy and select colour variants of a shop item. Initialize takes exactly
 * two args, the world object and its ShopStockItem, remembers the variant in use, listens for coin
 * changes and, a frame later, queues a full-screen transparent ShopVariantPop popup; InitPopup
 * receives that popup and wires its circles and buttons. Each variant click is applied to the
 * stock item at once as a preview, and SetPriceDisplay sets the button to select, affordable or
 * unaffordable. Leaving by the background, by the buy button on an owned variant, or through
 * Destroy restores the remembered variant if the previewed one is not owned.
 */
using UnityEngine;


namespace Drarelin
{
    public class StateCustomizeObject : GameState
    {
        public ShopItemWorldObject siwo;
        private ShopStockItem stockItem;
        private UIPopupData shopVariantPopupData;
        private ShopVariantPopup pop;
        private UnityEngine.UI.Button backgroundBTN;

        private CoinService coinService;

        int currentVariant;
        /// <summary>
        /// oldVariant is the variant in use on entry, restored by ResetIfNecessary when the player
        /// leaves on an unowned preview.
        /// </summary>
        int oldVariant = -1;

        /// <summary>
        /// dirty is set by coin changes and consumed by Update; boughtSomething is set after a
        /// successful purchase.
        /// </summary>
        bool dirty, boughtSomething;

        public StateCustomizeObject()
        {

        }

        public override void Initialize()
        {
            base.Initialize();
            // A null array, any count but two, or a null entry throws before coinService is
            // fetched, and Destroy's null checks cover that case.
            if (args == null || args.Length != 2)
            {
                throw new System.ArgumentException("StateCustomizeObject wrong arguments");
            }

            siwo = (ShopItemWorldObject)args[0];
            if (siwo == null)
            {
                throw new System.ArgumentNullException("StateCustomizeObject null arg[0] (siwo)");
            }

            stockItem = (ShopStockItem)args[1];
            if (stockItem == null)
            {
                throw new System.ArgumentNullException("StateCustomizeObject null arg[1] (stockItem)");
            }

            oldVariant = stockItem.currentVariant;
            currentVariant = stockItem.currentVariant;

            coinService = game.services.GetService<CoinService>(true);

            coinService.OnCountUpdate += OnCoinUpdate;

            StartCoroutine(DelayPopup());
        }
        private System.Collections.IEnumerator DelayPopup() // dans 1 frame lever bug popup.
        {
            yield return new WaitForEndOfFrame();
            /*Afficher popup*/
            shopVariantPopupData = new UIPopupData();
            shopVariantPopupData.customAsset = "ShopVariantPop";
            shopVariantPopupData.forceFullScreen = true;
            shopVariantPopupData.transparentBackground = true;
            game.uiManager.popupManager.EnqueuePopup(shopVariantPopupData);
        }

        private void CreatePopup()
        {
            /*Afficher popup*/
            shopVariantPopupData = new UIPopupData();
            shopVariantPopupData.customAsset = "ShopVariantPop";
            shopVariantPopupData.forceFullScreen = true;
            shopVariantPopupData.transparentBackground = true;
            game.uiManager.popupManager.EnqueuePopup(shopVariantPopupData);
        }

        private void OnBackgroundClick()
        {
            ResetIfNecessary();
            game.uiManager.popupManager.Close(shopVariantPopupData);
            game.SwitchToState<StateNavigate>();
        }


        public void InitPopup(ShopVariantPopup pop)
        {
            // With no static data InitPopup returns before storing pop, so Update never redraws
            // the price for this state.
            if (stockItem.staticData == null)
            {
                Debug.LogError("WARNING. STOCK ITEM.STATIC DATA IS NULL");
                return;
            }

            this.pop = pop;

            // The Button is added to the popup root once per state and destroyed in Destroy; a
            // click on it resets the preview and leaves.
            if (backgroundBTN == null)
            {
                backgroundBTN = pop.gameObject.AddComponent<UnityEngine.UI.Button>();
                backgroundBTN.onClick.AddListener(OnBackgroundClick);
            }


            pop.buyButton.onClick.AddListener(OnBuyButton);

            // Item Titre 
            pop.titleMesh.text = "\"" + ("key." + stockItem.staticData.name).Translate(TranslationFailDefault.WARNING) + "\"";

            // Item Description
            pop.desc.text = stockItem.staticData.desc;

            // Item Image
            pop.shopIcon.overrideSprite = stockItem.staticData.icon;

            // Every circle is hidden first, so only circle 0 and one circle per gradient become
            // visible; outfit items return with all hidden and no price refresh.
            foreach (var circle in pop.variantCircles)
            {
                circle.gameObject.SetActive(false);
            }

            if (stockItem.staticData.category == ShopCategory.OUTFIT)
            {
                /*  The Main Products shop items work slightly differently from the rest.
                    ofc :)
                */
                return;
            }

            // Item Variant (couleurs)
            var circ = pop.variantCircles[0];
            circ.gameObject.SetActive(true); /*de base, la 0 car on ne change jamais sa couleur */
            // Circle 0 shows the item's default colour and selects variant 0, the base look.
            circ.SetColor(stockItem.staticData.defaultCustomizerColor);
            circ.SetSelected(false);
            circ.button.onClick.AddListener(() => OnVariantClick(0));

            // Circle i maps to gradients[i - 1], so variantCircles needs at least gradients.Count
            // + 1 entries; variantIndex copies i so each lambda keeps its own index instead of the
            // loop's final value.
            for (int i = 1; i < stockItem.staticData.variantData.gradients.Count + 1; i++)
            {
                circ = pop.variantCircles[i];

                var data = stockItem.staticData.variantData.gradients[i - 1];
                circ.gameObject.SetActive(true);
                circ.SetSelected(false);

                circ.back.color = data.variantColor;
                int variantIndex = i;
                circ.button.onClick.AddListener(() => OnVariantClick(variantIndex));
            }

            // Draws the selection and price for the variant the item had on entry.
            OnVariantChanged();
        }

        void OnVariantClick(int variantIndex)
        {
            currentVariant = variantIndex;
            OnVariantChanged();

            // Choosing an owned variant keeps it, so the save is marked dirty; unowned picks stay
            // a preview until bought.
            if (stockItem.variantsBought.Contains(currentVariant))
            {
                game.SetSaveDirty(false);
            }

        }

        void OnVariantChanged()
        {
            game.audioManager.PlaySound(SoundName.COULEUR_PLANTE,
                SoundPlayType.UNDEFINED);

            // The stock item changes at once, so the world object shows the preview before any
            // purchase; ResetIfNecessary undoes it when needed.
            stockItem.currentVariant = currentVariant;
            stockItem.ApplyVariant();

            SetPriceDisplay();

            foreach (var circ in pop.variantCircles)
                circ.SetSelected(false);
            var selCirc = pop.variantCircles[currentVariant];
            selCirc.SetSelected(true);
        }

        void SetPriceDisplay()
        {
            // True here means owned, or variant 0. It shows the select label, hides the coin icon
            // and lets the button select; it is not an affordability check.
            bool canBuy = stockItem.variantsBought.Contains(currentVariant);

            if (currentVariant == 0)
            {
                canBuy = true;
                pop.shopIcon.overrideSprite = stockItem.staticData.icon;
            }
            else
            {
                var variantIcon = stockItem.staticData.variantData.gradients[currentVariant - 1].icon;
                pop.shopIcon.overrideSprite = variantIcon == null ? stockItem.staticData.icon : variantIcon;
            }

            pop.coinIcon.gameObject.SetActive(!canBuy);

            if (canBuy)
            {
                pop.price.color = pop.priceTextColor;
                pop.price.text = "btn_select".Translate(TranslationFailDefault.WARNING);
                pop.buyButton.interactable = true;
            }
            else
            {

                // Only reached for an unowned variant other than 0.
                bool canAfford = stockItem.CanBuyWith(coinService.COINS, currentVariant, false);

                if (currentVariant > 0)
                {
                    pop.price.text = stockItem.staticData.variantData.gradients[currentVariant - 1].price.formatBigNumber(
                        2);
                }

                if (canAfford) /* true si  price <= coins) */
                {
                    pop.price.color = pop.priceTextColor;
                    pop.buyButton.interactable = true;
                }
                else
                {
                    pop.price.color = pop.disabledTextColor;
                    pop.buyButton.interactable = false;
                }
            }


        }

        void OnCoinUpdate(double coin, double inc, CountUpdateType type, ActivityName sourceActivity)
        {
            // Only real coin changes request a redraw, and the redraw waits for Update, so several
            // updates in one frame cost one refresh.
            if (inc != 0)
            {
                dirty = true;
            }
        }

        void Update()
        {
            // pop is null until InitPopup runs, so earlier coin changes stay pending until then.
            if ((dirty) && (pop != null))
            {
                SetPriceDisplay();
                dirty = false;
            }
        }



        void OnBuyButton()
        {
            // On an owned variant the button acts as select: the background-click path closes the
            // popup and returns to navigation, and ResetIfNecessary keeps the choice.
            if (stockItem.variantsBought.Contains(currentVariant))
            {
                OnBackgroundClick();
                return;
            }

            if (currentVariant <= 0)
            {
                Debug.LogError("Can't buy variant 0 again");
                return;
            }

            // Coins are removed only when BuyVariant reports success, at GetVariantPrice for this
            // variant; the analytics event and save marking below run in either case.
            if (stockItem.BuyVariant(currentVariant))
            {
                game.audioManager.PlaySound(SoundName.BTN_ACHAT_DOWN,
                    SoundPlayType.UNDEFINED);
                coinService.RemoveCoins(ActivityName.Boutique, stockItem.GetVariantPrice(currentVariant));

                boughtSomething = true;
                ShopStock.instance.OnItemVariantBought(stockItem);
            }

            AnalyticsManager.SendEvent("Shop", "UpgradeItem", stockItem.ShopName.ToString());
            Debug.Log("Shop item Upgrade - new texture bought");

            game.SetSaveDirty(false);
        }

        void ResetIfNecessary()
        {
            if (stockItem == null)
                return;

                // An owned variant is kept, otherwise the entry variant comes back; calling this
                // from both OnBackgroundClick and Destroy just reapplies oldVariant.
                if (stockItem.variantsBought.Contains(currentVariant))
                    return;

                stockItem.currentVariant = oldVariant;
                stockItem.ApplyVariant();
        }

        public override void Destroy()
        {
            if (coinService != null)
            {
                coinService.OnCountUpdate -= OnCoinUpdate;
            }

            // Attention, enlever les listeners pour éviter au listeners de s'accumuler lors de l'ouverture/fermeture du popup.
            // Sinon l'ouverture du popup "overcharge" le script de listener à chaque fois qu'on l'ouvre/ferme.

            ResetIfNecessary();

            // shopVariantPopupData is set only once DelayPopup has passed its frame wait, so a
            // state destroyed before then skips the close.
            if (shopVariantPopupData != null)
            {
                game.uiManager.popupManager.Close(shopVariantPopupData);
            }

            if (backgroundBTN != null)
            {
                backgroundBTN.onClick.RemoveAllListeners();
                // The Button component added in InitPopup is destroyed along with its listeners.
                Object.Destroy(backgroundBTN);
            }

            base.Destroy();
        }


    }
}
