// Stands in for the account SDK's web errors.
namespace AsmodeeNet.Web
{
	public class WebError
	{
		public int status;
		public string error;
	}

	/// <summary>An error the REST API itself reports, with its code (such as "API013").</summary>
	public class ApiResponseError : WebError
	{
		public string error_code;
	}
}
