using Store;

namespace JALRATRA
{
    /// <summary>
    /// Sells the game's products through the store. The please-wait popup shows while the store is
    /// asked and hides when it answers, unless its scene has gone by then; the callback runs only on
    /// a paid answer.
    /// </summary>
    public class InAppPurchasesManager : IService, IInAppPurchasesManager
    {
        public enum Skuses
        {
            SKU_50_GEMS,
            SKU_200_GEMS,
            SKU_500_GEMS,
            SKU_1000_GEMS,
            SKU_2500_GEMS,
            SKU_ASSETPACK_1,
            SKU_ASSETPACK_2,
            SKU_ASSETPACK_3,
            SKU_ASSETPACK_4
        }

        public delegate void PurchaseCompleted(string skuName, string price);

        /// <summary>
        /// The price shown when the store gives none.
        /// </summary>
        public const string NO_PRICE = "$ 0.0";

        private IUIManager _uiManager;
        private bool _isPleaseWaitShown;

        public static InAppPurchasesManager Instance
        {
            get { return AppJALRATRA.Get<IInAppPurchasesManager>() as InAppPurchasesManager; }
        }

        public InAppPurchasesManager GetInstance
        {
            get { return this; }
        }

        public void Init()
        {
            _uiManager = AppJALRATRA.Get<IUIManager>();
            (AppJALRATRA.Get<IStateManager>() as StateManager).OnSceneChange += () => _isPleaseWaitShown = false;
        }

        public void Update()
        {
        }

        public void PurchaseProduct(string sku, PurchaseCompleted onPurchased)
        {
            _uiManager.ShowPopup(Enumerators.UIElementEnum.POPUP_PLEASE_WAIT);
            _isPleaseWaitShown = true;
            BillingService.Purchase(sku, (skuName, isPaid) =>
            {
                if (_isPleaseWaitShown)
                {
                    _uiManager.HidePopup(Enumerators.UIElementEnum.POPUP_PLEASE_WAIT);
                    _isPleaseWaitShown = false;
                }
                if (isPaid)
                {
                    onPurchased(skuName, GetPrice(skuName));
                }
            });
        }

        public string GetPrice(string sku)
        {
            string price = BillingService.GetPrice(sku);
            return string.IsNullOrEmpty(price) ? NO_PRICE : price;
        }
    }
}
