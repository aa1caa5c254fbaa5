using System;

namespace LorvaTor.StoreModule
{
	/// <summary>
	/// One product of the store. Count is how many the player owns (above 0 = owned); Price is the
	/// display string, FloatPrice the same amount as a number.
	/// </summary>
	[Serializable]
	public class StoreProductData
	{
		public EStoreProductId ProductId;
		public EStoreProductCategory ProductCategory;
		public int Count;
		public string Price;
		public float FloatPrice;
		public string CurrencyCode;
		public string Name_Localized;
		public string Description_Localized;
		public string Name_LocalizationCategory;
		public string Name_LocalizationKey;
	}
}
