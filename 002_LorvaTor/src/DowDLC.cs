/// <summary>
/// DLC ids of the network service, tested against GameConfigurationData.UsedDLCs. The value is
/// kept apart from the EStoreProductId values held in the same list.
/// </summary>
public enum DowDLC
{
	DLC_ID_WACHAU_TIER_2 = 100
}
