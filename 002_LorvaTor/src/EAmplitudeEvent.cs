/// <summary>
/// Analytics event ids; the names are sent as they are.
/// </summary>
public enum EAmplitudeEvent
{
	APP_BOOT,
	MATCH_START,
	MATCH_STOP,
	FRIEND_MANAGEMENT,
	CREATE_ASMODEENET_ACCOUNT,
	CONNECT_ASMODEENET_ACCOUNT,
	SHOP_START,
	SHOP_STOP,
	SHOP_ITEMFOCUS,
	TUTORIAL_STEP
}
