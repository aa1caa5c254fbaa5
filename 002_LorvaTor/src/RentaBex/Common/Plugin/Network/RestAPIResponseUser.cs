/*
 * Serializable shapes for a user-details reply, nested as response, then data, then user; every
 * field is public so a JSON reader can fill it by name.
 */
using System;

namespace RentaBex.Common.Plugin.Network {
	[Serializable()]
	public class RestAPIResponseUser {
		public RestAPIData data;
	}

	[Serializable()]
	public class RestAPIData {
		public RestAPIUser user;
	}

	[Serializable()]
	public class RestAPIUser {
		public int user_id;
		public string login_name;
		public string country;
		public bool email_valid;
		public string language;
		public string time_zone;
		public int posted_msg_count;
		public int last_post_id;
		public bool validated;
		public string avatar;
		public string zipcode;
		public string birthday;
		public string email;
		public string gender;
		public string coppa;
		public string name;
		/// <summary>
		/// Join date and last visit each come in three string forms, none of them parsed here.
		/// </summary>
		public string join_date_ts;
		public string join_date;
		public string join_date_cet;
		public string last_visit_ts;
		public string last_visit;
		public string last_visit_cet;
	}
}
