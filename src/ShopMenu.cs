/*
 * Runs the in-app purchase screen, with a remove-ads button, four coin packs, restore purchases
 * and a back button. A status banner reports the progress of each Store request. Each purchase
 * button switches to waitingForPurchase and starts a coroutine that waits until the Store allows
 * purchases before requesting the product. Store callbacks then switch the banner to success or
 * failure. A successful purchase credits coins, removes ads and saves the game state, and the
 * banner's close button returns the shop to normal.
 */
using UnityEngine;
using System.Collections;

public class ShopMenu : MonoBehaviour
{
	/// <summary>
	/// These are the coins credited in ProductPurchase; buying RemoveAds also grants
	/// COINS_FOR_REMOVE_ADS coins.
	/// </summary>
	private const int COINS_FOR_TIER_1 = 500;
	private const int COINS_FOR_TIER_2 = 1500;
	private const int COINS_FOR_TIER_3 = 4000;
	private const int COINS_FOR_TIER_4 = 10000;
	private const int COINS_FOR_REMOVE_ADS = 100;
	
	/// <summary>
	/// Passing a state to ChangeState sets the banner texts, shows or hides the banner, and enables
	/// or disables the buttons.
	/// </summary>
	public enum SHOP_STATES
	{
		normal,
		waitingForPurchase,
		purchaseSuccesful,
		purchaseFailed
	}

	public MeshButton removeAdsButton;
	public MeshButton tier1Button;
	public MeshButton tier2Button;
	public MeshButton tier3Button;
	public MeshButton tier4Button;
	public MeshButton closeBannerButton;
	public FixedSpriteFont currentCoins;
	public SpriteButton back;
	public SpriteButton restorePurchases;
	public GameObject shopBanner;
	public AudioClip purchaseSuccessful;
	
	private Store store;
	private LocalizableFixedText shopBannerTitle;
	private LocalizableFixedText shopBannerContent;
	private LocalizableFixedText shopBannerButtom;

	private void Awake()
	{
		store = GetComponent<Store>();
		store.onProductPurchased += ProductPurchase;
		store.onProductPurchasedFailed += ProductPurchaseFailed;
		store.onRestorePurchase += RestorePurchases;
		store.onRestorePurchaseFailed += RestorePurchasesFalied;

		removeAdsButton.onTouch += RemoveAdsButton;
		tier1Button.onTouch += ButtonTier1;
		tier2Button.onTouch += ButtonTier2;
		tier3Button.onTouch += ButtonTier3;
		tier4Button.onTouch += ButtonTier4;
		back.onTouch += ButtonBack;
		restorePurchases.onTouch += ButtonRestorePurchases;
		closeBannerButton.onTouch += CloseButton;

		// Each of these lookups uses a path under the banner's name. If any child is missing, Find
		// returns null and calling GetComponent on it throws.
		shopBannerTitle = GameObject.Find(shopBanner.name + "/Title").GetComponent<LocalizableFixedText>();
		shopBannerContent = GameObject.Find(shopBanner.name + "/Description").GetComponent<LocalizableFixedText>();
		shopBannerButtom = GameObject.Find(shopBanner.name + "/ButtomText").GetComponent<LocalizableFixedText>();

		GetCurrentCoins();


		// Starts with the banner hidden and all buttons enabled.
		ChangeState(SHOP_STATES.normal);

        // Players who have already purchased lose the remove-ads and restore buttons. tier1Button
        // moves to the same position that RemoveAdsAndRecolocateElements uses after a purchase.
        if(Blackboard.Instance.gameState.hasPurchasedTheApp)
        {
			tier1Button.transform.position = new Vector3(-8.134247f, 32.67123f, 4.703796f);
			removeAdsButton.gameObject.SetActiveRecursively(false);
            restorePurchases.gameObject.SetActiveRecursively(false);
        }
	}

	private void RemoveAdsButton(DeviceInput input, MeshButton _sender)
	{
		ChangeState(SHOP_STATES.waitingForPurchase);
		StartCoroutine(BuyProduct(Store.ProductId.RemoveAds));
	}

	private void ButtonTier1(DeviceInput input, MeshButton _sender)
	{
		ChangeState(SHOP_STATES.waitingForPurchase);
		StartCoroutine(BuyProduct(Store.ProductId.CoinPackTier1));
	}

	private void ButtonTier2(DeviceInput input, MeshButton _sender)
	{
		ChangeState(SHOP_STATES.waitingForPurchase);
		StartCoroutine(BuyProduct(Store.ProductId.CoinPackTier2));
	}

	private void ButtonTier3(DeviceInput input, MeshButton _sender)
	{
		ChangeState(SHOP_STATES.waitingForPurchase);
		StartCoroutine(BuyProduct(Store.ProductId.CoinPackTier3));
	}

	private void ButtonTier4(DeviceInput input, MeshButton _sender)
	{
		ChangeState(SHOP_STATES.waitingForPurchase);
		StartCoroutine(BuyProduct(Store.ProductId.CoinPackTier4));
	}

	private void ButtonBack(DeviceInput input, GameObject _sender)
	{
		Application.LoadLevel("MainMenu");
	}

	private void ButtonRestorePurchases(DeviceInput input, GameObject _sender) {
		ChangeState(SHOP_STATES.waitingForPurchase);
		store.RestorePurchases();
	}
	
	private void CloseButton(DeviceInput input, MeshButton _sender)
	{
		ChangeState(SHOP_STATES.normal);
	}

	/// <summary>
	/// Polls every 0.1 s with no time limit. Closing the banner does not stop this coroutine, so
	/// the request is still sent once purchasing becomes enabled.
	/// </summary>
	private IEnumerator BuyProduct(Store.ProductId _whatToBuy)
	{
		while(!store.purchasedEnabled)
		{
			yield return new WaitForSeconds(0.1f);
		}
		store.PurchaseProduct(_whatToBuy);
	}

	/// <summary>
	/// Every product, coin packs included, ends in RemoveAdsAndRecolocateElements. For example,
	/// buying CoinPackTier2 adds 1500 coins, hides ads and saves the game state.
	/// </summary>
	private void ProductPurchase(Store.ProductId _productId)
	{
		ChangeState(SHOP_STATES.purchaseSuccesful);
		switch(_productId)
		{
		case Store.ProductId.RemoveAds:
			SetCoins(COINS_FOR_REMOVE_ADS);
			break;
			
		case Store.ProductId.CoinPackTier1:
			SetCoins(COINS_FOR_TIER_1);
			break;
			
		case Store.ProductId.CoinPackTier2:
			SetCoins(COINS_FOR_TIER_2);
			break;
			
		case Store.ProductId.CoinPackTier3:
			SetCoins(COINS_FOR_TIER_3);
			break;
			
		case Store.ProductId.CoinPackTier4:
			SetCoins(COINS_FOR_TIER_4);
			break;
		}
		
		RemoveAdsAndRecolocateElements();
		
		audio.PlayOneShot(purchaseSuccessful);
	}

	/// <summary>
	/// Sets hasPurchasedTheApp and then saves the game state, so the flag persists and Awake hides
	/// the purchase-only buttons on later visits.
	/// </summary>
	private void RemoveAdsAndRecolocateElements()
	{
		MobclixBinding.hideBanner(true);
		Blackboard.Instance.gameState.hasPurchasedTheApp = true;

		removeAdsButton.gameObject.SetActiveRecursively(false);
		GameObject internalBanner = GameObject.Find("InternalBannerAndroid");
		
		// Find returns null when no such object exists, and in that case no message is sent.
		if(internalBanner != null)
		{
			internalBanner.SendMessage("DisableBanner");
		}

		tier1Button.transform.position = new Vector3(-8.134247f, 32.67123f, 4.703796f);

		DataSerializer.Save(Blackboard.Instance.gameState);
	}

	private void ProductPurchaseFailed()
	{
		ChangeState(SHOP_STATES.purchaseFailed);
	}

	/// <summary>
	/// A restore only hides the restore button and shows the success banner. It neither credits
	/// coins nor sets hasPurchasedTheApp.
	/// </summary>
	private void RestorePurchases()
	{
		restorePurchases.gameObject.SetActiveRecursively(false);
		ChangeState(SHOP_STATES.purchaseSuccesful);
	}

	private void RestorePurchasesFalied()
	{
		ChangeState(SHOP_STATES.purchaseFailed);
	}
	
	/// <summary>
	/// The three banner states share the same close-button key and all disable the buttons; only
	/// the title and description keys differ.
	/// </summary>
	private void ChangeState(SHOP_STATES _stateToChange)
	{
		switch(_stateToChange)
		{
		case SHOP_STATES.normal:
			shopBanner.SetActiveRecursively(false);
			ToggleButtons(true);
			break;

		case SHOP_STATES.waitingForPurchase:
			shopBannerTitle.setKey("SHOP_MENU_CONTACTING");
			shopBannerContent.setKey("SHOP_MENU_CONTACTING_PLEASEWAIT");
			shopBannerButtom.setKey("SHOP_MENU_PURCHASE_CLOSE");
			shopBanner.SetActiveRecursively(true);
			ToggleButtons(false);
			break;

		case SHOP_STATES.purchaseSuccesful:
			shopBannerTitle.setKey("SHOP_MENU_PURCHASE_SUCCESSFUL");
			shopBannerContent.setKey("SHOP_MENU_PURCHASE_SUCCESSFUL_THANKS");
			shopBannerButtom.setKey("SHOP_MENU_PURCHASE_CLOSE");
			shopBanner.SetActiveRecursively(true);
			ToggleButtons(false);
			break;

		case SHOP_STATES.purchaseFailed:
			shopBannerTitle.setKey("SHOP_MENU_PURCHASE_FAILED");
			shopBannerContent.setKey("SHOP_MENU_PURCHASE_FAILED_CALMDOWN");
			shopBannerButtom.setKey("SHOP_MENU_PURCHASE_CLOSE");
			shopBanner.SetActiveRecursively(true);
			ToggleButtons(false);
			break;
		}
	}

	private void Destroy()
	{
		removeAdsButton.onTouch -= RemoveAdsButton;
		tier1Button.onTouch -= ButtonTier1;
		tier2Button.onTouch -= ButtonTier2;
		tier3Button.onTouch -= ButtonTier3;
		tier4Button.onTouch -= ButtonTier4;
		store.onProductPurchased -= ProductPurchase;
		closeBannerButton.onTouch -= CloseButton;
		restorePurchases.onTouch -= ButtonRestorePurchases;
		store.onRestorePurchase -= RestorePurchases;
		store.onRestorePurchaseFailed -= RestorePurchasesFalied;
	}

	/// <summary>
	/// Shows "----" when there is no user.
	/// </summary>
	private void GetCurrentCoins()
	{
		if(App.Instance.GetUser() != null)
		{
			currentCoins.setText(App.Instance.GetUser().coins.ToString());
		}
		else
		{
			currentCoins.setText("----");
		}
	}

	/// <summary>
	/// Needs a user, because GetUser is used here without a null check. The coin label is refreshed
	/// before Update is called on the user.
	/// </summary>
	private void SetCoins(int _newCoins)
	{
		App.Instance.GetUser().coins += _newCoins;
		GetCurrentCoins();
		App.Instance.GetUser().Update();
	}

	/// <summary>
	/// closeBannerButton is not toggled, so the banner can always be dismissed. removeAdsButton is
	/// not toggled either.
	/// </summary>
	private void ToggleButtons(bool _option)
	{
		tier1Button.Enable = _option;
		tier2Button.Enable = _option;
		tier3Button.Enable = _option;
		tier4Button.Enable = _option;
		back.Enable = _option;
		restorePurchases.Enable = _option;
	}
}
