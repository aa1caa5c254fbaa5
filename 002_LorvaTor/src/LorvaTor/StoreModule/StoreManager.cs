using System;
using UnityEngine;

namespace LorvaTor.StoreModule
{
	/// <summary>
	/// In-app purchase manager: the product catalogue, purchases and products given for free.
	/// </summary>
	public class StoreManager : MonoSingleton<StoreManager>
	{
		[SerializeField] private StoreProductData[] m_ProductData = new StoreProductData[0];

		public event Action<StoreProductData> OnPurchaseProcessed;
		public event Action<StoreProductData> OnPurchaseProcessedFailed;

		public StoreProductData[] ProductData
		{
			get { return m_ProductData; }
		}

		public void InitializeStore()
		{
			if (m_ProductData == null)
			{
				m_ProductData = new StoreProductData[0];
			}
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
				lProduct.Count = 1;
			}
		}

		public bool HasPurchasedASkin()
		{
			return Array.Exists(m_ProductData, p => p.ProductCategory == EStoreProductCategory.Skin && p.Count > 0);
		}

		public void DebugBuyProduct(EStoreProductId aProductId)
		{
			throw new NotImplementedException("issue 9");
		}

		public void RestorePurchases()
		{
			throw new NotImplementedException("issue 9");
		}
	}
}
