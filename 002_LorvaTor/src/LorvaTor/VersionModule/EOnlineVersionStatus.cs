/*
 * The outcome OnlineVersionChecker hands its callback; UnableToFetchVersion also covers timeouts
 * and unparsable text.
 */
namespace LorvaTor.VersionModule
{
	public enum EOnlineVersionStatus
	{
		AppIsUpToDate,
		AppRequiresUpdate,
		UnableToFetchVersion
	}
}
