/*
 * Shows the store price of one in-app product on a UI Text. Awake caches the Text on the same
 * GameObject, and each OnEnable maps the inspector-chosen skusType to a product id, asks
 * InAppPurchasesManager for that id's price and writes it only when a price is known.
 */
using UnityEngine;
using UnityEngine.UI;
using JALRATRA;

public class GetSkuPrice : MonoBehaviour {

    private Text _priceText;
    private string _skuName;

    public InAppPurchasesManager.Skuses skusType;

    void Awake()
    {
        _priceText = GetComponent<UnityEngine.UI.Text>();
    }

    void OnEnable()
    {
        // An enum value without a case leaves _skuName as it was. On the first enable it is still
        // null, so no lookup happens; on a later enable it keeps the id from before.
        switch(skusType)
        {
            case InAppPurchasesManager.Skuses.SKU_50_GEMS:
                _skuName = "com.example.boxerapp.50gems";
                break;
            case InAppPurchasesManager.Skuses.SKU_200_GEMS:
                _skuName = "com.example.boxerapp.200gems";
                break;
            case InAppPurchasesManager.Skuses.SKU_500_GEMS:
                _skuName = "com.example.boxerapp.500gems";
                break;
            case  InAppPurchasesManager.Skuses.SKU_1000_GEMS:
                _skuName =  "com.example.boxerapp.1000gems";
                break;
            case InAppPurchasesManager.Skuses.SKU_2500_GEMS:
                _skuName = "com.example.boxerapp.2500gems";
                break;
            case InAppPurchasesManager.Skuses.SKU_ASSETPACK_1:
                _skuName = "com.example.boxerapp.assetpack1";
                break;
            case InAppPurchasesManager.Skuses.SKU_ASSETPACK_2:
                _skuName = "com.example.boxerapp.assetpack2";
                break;
            case InAppPurchasesManager.Skuses.SKU_ASSETPACK_3:
                _skuName = "com.example.boxerapp.assetpack3";
                break;
            case InAppPurchasesManager.Skuses.SKU_ASSETPACK_4:
                _skuName = "com.example.boxerapp.assetpack4";
                break;
            default:
                break;

        }

        if (!string.IsNullOrEmpty(_skuName))
        {
            string newPrice = InAppPurchasesManager.Instance.GetPrice(_skuName);

			// When the manager returns NO_PRICE, the text keeps whatever it showed before, such as
			// the label set in the editor.
			if(newPrice != InAppPurchasesManager.NO_PRICE){
	            _priceText.text = newPrice;
			}
        }
    }
}
