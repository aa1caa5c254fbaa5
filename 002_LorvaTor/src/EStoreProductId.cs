/// <summary>
/// Store product ids (the names are the store SKUs). count is the "no product" value and stays
/// last; the values are stored as ints in the configuration and in game settings.
/// </summary>
public enum EStoreProductId
{
	skin_fantasy,
	skin_scifi,
	dlc_senseispath,
	bundle_everything,
	count
}
