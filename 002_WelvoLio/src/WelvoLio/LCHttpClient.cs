using System.Net.Http;

namespace WelvoLio
{
	/// <summary>
	/// This class should be a singleton.
	/// </summary>
	public class LCHttpClient
	{
		/// <summary>
		/// Static, so every instance shares one HttpClient and only the first constructor call
		/// creates it.
		/// </summary>
		public static HttpClient Client = null;

		public LCHttpClient()
		{
			if (Client == null)
			{
			   Client = new HttpClient();   
			}
		}
	}
}
