/// <summary>
/// DLC filters of the server browser, stored as ints in OnlineGameParameters.DLCsSelected.
/// </summary>
public enum EDLCs
{
	ExpansionDLC,
	WWWDLC
}
