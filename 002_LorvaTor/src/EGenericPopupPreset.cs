/// <summary>
/// Button layouts of the GenericPopup; global because GenericPopupInfo, a global class, uses it.
/// </summary>
public enum EGenericPopupPreset
{
	OkOnly,
	YesNo
}
