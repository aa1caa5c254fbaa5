using System;
using System.Globalization;
using Billing;
using LorvaTor.Localization;
using LorvaTor.SaveModule;
using UnityEngine;

namespace LorvaTor.StoreModule
{
	/// <summary>
	/// In-app purchase manager: the product catalogue (set on its prefab), purchases and restores
	/// through the platform store, and products given for free. Owned counts are saved in their own
	/// file, so they outlive a reset of the configuration.
	/// </summary>
	public class StoreManager : MonoSingleton<StoreManager>
	{
		private const string SAVE_FILE_NAME = "StoreSave";

		[SerializeField] private StoreProductData[] m_ProductData = new StoreProductData[0];

		private GenericSave m_Save;

		public event Action<StoreProductData> OnPurchaseProcessed;
		public event Action<StoreProductData> OnPurchaseProcessedFailed;

		public StoreProductData[] ProductData
		{
			get { return m_ProductData; }
		}

		/// <summary>
		/// Reads back the owned counts, and sets the names and prices shown.
		/// </summary>
		public void InitializeStore()
		{
			m_Save = SaveManager.Instance.Load<GenericSave>(SAVE_FILE_NAME) ?? new GenericSave { SaveFileName = SAVE_FILE_NAME };
			foreach (StoreProductData lProduct in m_ProductData)
			{
				lProduct.Count = m_Save.GetInt(lProduct.ProductId.ToString());
				lProduct.Price = CurrencyHelper.GetCurrencySymbol(lProduct.CurrencyCode) + lProduct.FloatPrice.ToString("0.00", CultureInfo.InvariantCulture);
			}
			LocalizeProducts(null);
			LocalizationInterface.OnLanguageChanged += LocalizeProducts;
		}

		/// <summary>
		/// Names from the product's localization key; the description term is that key followed by
		/// "Description".
		/// </summary>
		private void LocalizeProducts(string aLanguage)
		{
			foreach (StoreProductData lProduct in m_ProductData)
			{
				string lTerm = lProduct.Name_LocalizationCategory + "/" + lProduct.Name_LocalizationKey;
				lProduct.Name_Localized = LocalizationInterface.GetLocalizedText(lTerm);
				lProduct.Description_Localized = LocalizationInterface.GetLocalizedText(lTerm + "Description");
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			LocalizationInterface.OnLanguageChanged -= LocalizeProducts;
		}

		/// <summary>
		/// Null when the catalogue has no such product.
		/// </summary>
		public StoreProductData GetProduct(EStoreProductId aProductId)
		{
			return Array.Find(m_ProductData, p => p.ProductId == aProductId);
		}

		/// <summary>
		/// Marks a product as owned without a purchase; a product missing from the catalogue is
		/// ignored.
		/// </summary>
		public void GiveProductWithID(EStoreProductId aProductId)
		{
			StoreProductData lProduct = GetProduct(aProductId);
			if (lProduct != null && lProduct.Count == 0)
			{
				Own(lProduct);
			}
		}

		/// <summary>
		/// True when a skin is owned, by itself or through the bundle.
		/// </summary>
		public bool HasPurchasedASkin()
		{
			return Array.Exists(m_ProductData, p => (p.ProductCategory == EStoreProductCategory.Skin || p.ProductCategory == EStoreProductCategory.Bundle) && p.Count > 0);
		}

		/// <summary>
		/// Buys a product through the platform store: OnPurchaseProcessed once it is paid and owned,
		/// OnPurchaseProcessedFailed when it is not paid.
		/// </summary>
		public void DebugBuyProduct(EStoreProductId aProductId)
		{
			StoreProductData lProduct = GetProduct(aProductId);
			PlatformStore.Purchase(aProductId.ToString(), aPaid =>
			{
				if (aPaid)
				{
					Own(lProduct);
					if (OnPurchaseProcessed != null)
						OnPurchaseProcessed(lProduct);
				}
				else
				{
					Debug.LogError("Store: the purchase of " + aProductId + " failed, it was not paid");
					if (OnPurchaseProcessedFailed != null)
						OnPurchaseProcessedFailed(lProduct);
				}
			});
		}

		/// <summary>
		/// Owns again each product the platform store reports as bought, with OnPurchaseProcessed
		/// for each one that was not owned.
		/// </summary>
		public void RestorePurchases()
		{
			foreach (string lProductId in PlatformStore.GetPurchasedProducts())
			{
				StoreProductData lProduct = Array.Find(m_ProductData, p => p.ProductId.ToString() == lProductId);
				if (lProduct != null && lProduct.Count == 0)
				{
					Own(lProduct);
					if (OnPurchaseProcessed != null)
						OnPurchaseProcessed(lProduct);
				}
			}
		}

		private void Own(StoreProductData aProduct)
		{
			aProduct.Count = 1;
			m_Save.SetInt(aProduct.ProductId.ToString(), aProduct.Count);
			SaveManager.Instance.Save(m_Save);
		}
	}
}
