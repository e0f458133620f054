/*
 * Sends a named event to Xamarin Insights, tagged with the given username.
 */
using System.Collections.Generic;

namespace FenviLix
{
	public class InsightServices
	{
        
		public static void TrackInfo(string _eventName,  string _username)
		{
			Xamarin.Insights.Track(_eventName, new Dictionary<string, string>
				{
					{ "Username", _username }
				});
		}
	}

}
