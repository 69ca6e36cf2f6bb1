using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The in-app purchases, created in the boot scene and kept across scenes. A paid answer grants
/// the product through Globals and calls onSuccess; any other answer calls onError with the
/// store's message.
/// </summary>
public class UnityIAP : MonoBehaviour {
	public static UnityIAP Instance { get; private set; }

	public const string PRODUCT_REMOVEADS = "removeads";
	public const string PRODUCT_BUYALL = "buyall";

	void Awake() {
		if(Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void BuyRemoveAds(Action<string> onError, Action onSuccess) {
		buy(PRODUCT_REMOVEADS, onError, onSuccess);
	}

	public void BuyAll(Action<string> onError, Action onSuccess) {
		buy(PRODUCT_BUYALL, onError, onSuccess);
	}

	public void RestorePurchases(Action<string> onError, Action onSuccess) {
		Billing.Restore((string[] products, string message) => {
			if(products.Length == 0) {
				onError(message);
				return;
			}
			foreach(string product in products) {
				grant(product);
			}
			onSuccess();
		});
	}

	private void buy(string product, Action<string> onError, Action onSuccess) {
		Billing.Purchase(product, (bool paid, string message) => {
			if(paid) {
				grant(product);
				onSuccess();
			} else {
				onError(message);
			}
		});
	}

	private void grant(string product) {
		if(product == PRODUCT_BUYALL) {
			Globals.Instance.grantBuyAll();
		} else {
			Globals.Instance.grantRemoveAds();
		}
		Globals.Instance.SavePlayerPrefs();
	}
}
