/*
 * Store product kinds; StoreManager.HasPurchasedASkin counts both Skin and Bundle as skins.
 */
namespace LorvaTor.StoreModule
{
	public enum EStoreProductCategory
	{
		Skin,
		Deck,
		Bundle
	}
}
