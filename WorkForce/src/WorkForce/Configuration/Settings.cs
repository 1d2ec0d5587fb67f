namespace WorkForce.Configuration {
	using System.Collections.Generic;
	using System.Linq;

	
	using au.com.pelreza.mobile.codetablemanagement;
	
	using System;
	using System.Reflection;
	using System.Xml.Serialization;
	

	using Mivoza.Runtime.Logging;

	using WorkForce;
	
	/// <summary>
	/// Represents global and persistent settings for the application.
	/// Settings Need to be updated whhenver a new setting is added
	/// </summary>
	public static class Settings {
		/// <summary>
		/// Every setting reads and writes straight through the platform settings store with no
		/// in-memory cache, so values survive restarts and each access hits the store.
		/// </summary>
		private static Refractored.Xam.Settings.Abstractions.ISettings AppSettings {
			get { return Refractored.Xam.Settings.CrossSettings.Current; }
		}

		/// <summary>
		/// Updates the existing Settings from the selected codes.
		/// </summary>
		/// <param name="codes">Array of codes and tags to override the defaults</param>
		public static void UpdateSettings(Code[] codes) {
			// A null codes array leaves all settings unchanged.
			if(codes != null) {
				foreach(var code in codes) {
					// A code's Tag must equal a property name exactly, nested classes included
					// (e.g. "HideStatus" reaches UI.JobListItem.HideStatus). Tags that match
					// nothing are ignored.
					var prop = findSettingsProperty(code.Tag, typeof(Settings));
					if(prop != null) {
						// A conversion failure is only logged for that property, and the remaining
						// codes are still applied.
						try {
							// Only string, int, bool, UInt16 and WorkflowStyle properties can be
							// set here. A float property such as GPSDistanceFilter matches a tag
							// but is skipped without any message.
							if(prop.PropertyType == typeof(string)) {
								prop.SetValue(null, code.Value, null);
							}
							else if(prop.PropertyType == typeof(int)) {
								// Convert.ToInt32 turns "30" into 30 and a null value into 0. Text
								// such as "30s" throws and ends up in the log.
								prop.SetValue(null, Convert.ToInt32(code.Value), null);
							}
							else if(prop.PropertyType == typeof(bool)) {
								// Boolean.Parse accepts "true" or "false" in any case. "1" or
								// "yes" throws and is logged.
								prop.SetValue(null, Boolean.Parse(code.Value), null);
							}
							else if(prop.PropertyType == typeof(UInt16)) {
								prop.SetValue(null, Convert.ToUInt16(code.Value), null);
							}
							else if(prop.PropertyType == typeof(WorkflowStyle)) {
								// Enum.Parse here is case-sensitive and accepts a member name or a
								// numeric string.
								prop.SetValue(null, Enum.Parse(typeof(WorkflowStyle), code.Value), null);
							}
						}
						catch (Exception exception) {
							string message = "Settings::UpdateSettings : Update for " + prop.Name + " failed";
							Log.LogErrorStr(message, exception);
						}
					}
				}
			}
		}

		/// <summary>
		/// Given a string value that represents the name of a property
		/// find the corresponding property in the supplied class.
		/// </summary>
		/// <param name="propertyName">the name of the property to look for</param>
		/// <param name="settingsClass">the class to search for the property</param>
		/// <returns>null if not found else returns the property</returns>
		static PropertyInfo findSettingsProperty(String propertyName, System.Type settingsClass) {
			// The searched class's own properties are checked before its nested classes, so a
			// top-level name wins over a nested one with the same name.
			PropertyInfo found = settingsClass.GetProperties()
					.SingleOrDefault(p => p.Name == propertyName);
			if(found == null) {
				// recursively search nested classes
				System.Type[] classes = settingsClass.GetNestedTypes(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
				// Nested classes are searched depth-first, and the first match found is returned.
				foreach(System.Type c in classes) {
					found = findSettingsProperty(propertyName, c);
					if(found != null) {
						break;
					}
				}
			}
			return found;
		}
		
		#region Initial Defaults

		private static readonly string DeviceIDDefault = "Dev123";
		private static readonly string UsernameDefault = "PDA";
		private static readonly string PasswordDefault = "PDA";
		private static readonly string VehicleDefault = "Vehicle";
		private static readonly string DeviceIPDefault = "192.168.0.0";
		private static readonly bool ClearDBDefault = false;
		private static readonly string ServerDefault = "http://192.168.12.86:8080";
		private static readonly string ServiceDefault = "/hessian-mobile";
		private static readonly int GPSUpdateDefault = 30;
		private static readonly int GPSBatchSizeDefault = 5;
		/// <summary>
		/// The workflow style is stored by enum name, not number, because the WorkflowStyle getter
		/// parses it back by name.
		/// </summary>
		private static readonly string WorkFlowStyleDefault = Enum.GetName(typeof(WorkflowStyle), WorkflowStyle.JobBased);
		private static readonly string TestBarcodeDefault = string.Empty;
		private static readonly bool EnableGPSHeadingDefault = false;
		private static readonly float GPSDistanceFilterDefault = 10.0f;
		/// <summary>
		/// MUST end with a '/' otherwise download will fail
		/// </summary>
		private static readonly string AppUpdateSiteDefault = string.Empty;
        /// <summary>
        /// API KEY can be found on https://ide.insights.io/projects
        /// </summary>
        private static readonly string XamarinInsightsApiKeyDefault = "YOUR_INSIGHTS_API_KEY";
		private static readonly bool ShowItemDetailsDefault = false;

        /// <summary>
        /// Default date format for the <see cref="JobDueDateFormat"/>
        /// </summary>
        private static readonly string JobDueDateFormatDefault = "dd/MM/yyyy HH:mm";

		#endregion

		#region Constant Key Names
		/// <summary>
		/// These strings are the persisted storage keys. Renaming one abandons the value already
		/// saved on devices, and that setting falls back to its default.
		/// </summary>
		private const string DeviceIDKey = "DEVICE_ID_KEY";
		private const string UsernameKey = "USER_NAME_KEY";
		private const string PasswordKey = "PASSWORD_KEY";
		private const string VehicleKey = "VEHICLE_KEY";
		/// <summary>
		/// This key is public so other code can read or watch the device IP entry directly.
		/// </summary>
		public const string DeviceIPKey = "DEVICE_IP_KEY";
		private const string ClearDBKey = "CLEAR_DB_KEY";
		private const string ServerKey = "SERVER_KEY";
		private const string ServiceKey = "SERVICE_KEY";
		private const string GPSUpdatePeriodKey = "GPS_UPDATE_KEY";
		private const string GPSBatchSizeKey = "GPS_BATCH_SIZE_KEY";
		private const string WorkFlowStyleKey = "WORKFLOW_STYLE";
		private const string TestBarcodeKey = "TEST_BARCODE";
		private const string EnableGPSHeadingKey = "ENABLE_GPS_HEADING_KEY";
		private const string GPSDistanceFilterKey = "GPS_DISTANCE_FILTER_KEY";
		private const string AppUpdateSiteKey = "APP_UPDATE_SITE_KEY";
		private const string XamarinInsightsApiKeyKey = "INSIGHTS_API_KEY";
		private const string ShowItemDetailsKey = "SHOW_ITEM_DETAILS_KEY";
		private const string JobDueDateFormatKey = "JOB_DUE_DATE_FORMAT_KEY";
		#endregion // Constant Key Names

		/// <summary>
		/// Set device Id.
		/// </summary>
		public static string DeviceID {
			get { return AppSettings.GetValueOrDefault<string>(DeviceIDKey, DeviceIDDefault); }
			set { AppSettings.AddOrUpdateValue<string>(DeviceIDKey, value); }
		}

		/// <summary>
		/// Set login username.
		/// </summary>
		public static string Username {
			get { return AppSettings.GetValueOrDefault<string>(UsernameKey, UsernameDefault); }
			set { AppSettings.AddOrUpdateValue<string>(UsernameKey, value); }
		}

		/// <summary>
		/// Set login password.
		/// </summary>
		public static string Password {
			get { return AppSettings.GetValueOrDefault<string>(PasswordKey, PasswordDefault); }
			set { AppSettings.AddOrUpdateValue<string>(PasswordKey, value); }
		}

		/// <summary>
		/// Set vehicle.
		/// </summary>
		public static string Vehicle {
			get { return AppSettings.GetValueOrDefault<string>(VehicleKey, VehicleDefault); }
			set { AppSettings.AddOrUpdateValue<string>(VehicleKey, value); }
		}

		/// <summary>
		/// Set device IP.
		/// </summary>
		public static string DeviceIP {
			get { return AppSettings.GetValueOrDefault<string>(DeviceIPKey, DeviceIPDefault); }
			set { AppSettings.AddOrUpdateValue<string>(DeviceIPKey, value); }
		}

		/// <summary>
		/// Set clear DB.
		/// </summary>
		public static bool ClearDB {
			get { return AppSettings.GetValueOrDefault<bool>(ClearDBKey, ClearDBDefault); }
			set { AppSettings.AddOrUpdateValue<bool>(ClearDBKey, value); }
		}

		/// <summary>
		/// Set server URL.
		/// </summary>
		public static string Server {
			get { return AppSettings.GetValueOrDefault<string>(ServerKey, ServerDefault); }
			set { AppSettings.AddOrUpdateValue<string>(ServerKey, value); }
		}

		/// <summary>
		/// Set service path.
		/// </summary>
		public static string Service {
			get { return AppSettings.GetValueOrDefault<string>(ServiceKey, ServiceDefault); }
			set { AppSettings.AddOrUpdateValue<string>(ServiceKey, value); }
		}

		/// <summary>
		/// Set GPS update period.
		/// </summary>
		public static int GPSUpdatePeriod {
			get { return AppSettings.GetValueOrDefault<int>(GPSUpdatePeriodKey, GPSUpdateDefault); }
			set { AppSettings.AddOrUpdateValue<int>(GPSUpdatePeriodKey, value); }
		}

		/// <summary>
		/// Set GPS batch size.
		/// </summary>
		public static int GPSBatchSize {
			get { return AppSettings.GetValueOrDefault<int>(GPSBatchSizeKey, GPSBatchSizeDefault); }
			set { AppSettings.AddOrUpdateValue<int>(GPSBatchSizeKey, value); }
		}

		/// <summary>
		/// Set workflow style.
		/// </summary>
		public static WorkflowStyle WorkflowStyle {
			get {
				string workflowStyle = AppSettings.GetValueOrDefault<string>(WorkFlowStyleKey, WorkFlowStyleDefault);
				// Throws if the stored text is not a WorkflowStyle member name, for example after
				// a member is renamed.
				return (WorkflowStyle)Enum.Parse(typeof(WorkflowStyle), workflowStyle);
			}
			set {
				// Written as the member name to match the parsing in the getter and in
				// UpdateSettings.
				string workflowStyle = Enum.GetName(typeof(WorkflowStyle), value);
				AppSettings.AddOrUpdateValue<string>(WorkFlowStyleKey, workflowStyle);
			}
		}

		/// <summary>
		/// Set test barcode.
		/// </summary>
		public static string TestBarcode {
			get { return AppSettings.GetValueOrDefault<string>(TestBarcodeKey, TestBarcodeDefault); }
			set { AppSettings.AddOrUpdateValue<string>(TestBarcodeKey, value); }
		}

		/// <summary>
		/// Set enable GPS heading flag.
		/// </summary>
		public static bool EnableGPSHeading {
			get { return AppSettings.GetValueOrDefault<bool>(EnableGPSHeadingKey, EnableGPSHeadingDefault); }
			set { AppSettings.AddOrUpdateValue<bool>(EnableGPSHeadingKey, value); }
		}

		/// <summary>
		/// Set GPS distance filter.
		/// </summary>
		public static float GPSDistanceFilter {
			get { return AppSettings.GetValueOrDefault<float>(GPSDistanceFilterKey, GPSDistanceFilterDefault); }
			set { AppSettings.AddOrUpdateValue<float>(GPSDistanceFilterKey, value); }
		}

		/// <summary>
		/// Set the application update site.
		/// </summary>
		public static string AppUpdateSite {
			get { return AppSettings.GetValueOrDefault<string>(AppUpdateSiteKey, AppUpdateSiteDefault); }
			set { AppSettings.AddOrUpdateValue<string>(AppUpdateSiteKey, value); }
		}

		/// <summary>
		/// Set the Xamarin Insights API key.
		/// </summary>
		public static string XamarinInsightsApiKey {
			get { return AppSettings.GetValueOrDefault<string>(XamarinInsightsApiKeyKey, XamarinInsightsApiKeyDefault); }
			set { AppSettings.AddOrUpdateValue<string>(XamarinInsightsApiKeyKey, value); }
		}

		/// <summary>
		/// Set whether to show item details.
		/// </summary>
		public static bool ShowItemDetails {
			get { return AppSettings.GetValueOrDefault<bool>(ShowItemDetailsKey, ShowItemDetailsDefault); }
			set { AppSettings.AddOrUpdateValue<bool>(ShowItemDetailsKey, value); }
		}

        /// <summary>
        /// Gets or sets the Date format of the Job Due Date displayed in the Active Job List.
        /// </summary>
        public static string JobDueDateFormat
		{
			get { return AppSettings.GetValueOrDefault<string>(JobDueDateFormatKey, JobDueDateFormatDefault); }
			set { AppSettings.AddOrUpdateValue<string>(JobDueDateFormatKey, value); }
		}

		/// <summary>
		/// Contains Attribute names.
		/// </summary>
		public static class AttributeNames {
			#region Constant Key Names

			/// <summary>
			/// Nested classes share the same store as the outer class, so their keys must stay
			/// unique across all of Settings.
			/// </summary>
			private const string DeliveryAtlKey = "DELIVERY_ATL_KEY";

			#endregion

			#region Initial Defaults

			private static readonly string DeliveryAtlDefault = "DELIVERY_ATL";

			#endregion

			/// <summary>
			/// Set DeliveryATL attribute name.
			/// </summary>
			public static string DeliveryATL {
				get { return AppSettings.GetValueOrDefault<string>(DeliveryAtlKey, DeliveryAtlDefault); }
				set { AppSettings.AddOrUpdateValue<string>(DeliveryAtlKey, value); }
			}
		}

		/// <summary>
		/// Contains UI settings.
		/// </summary>
		public static class UI {

			/// <summary>
			/// Contains JobListItem UI settings.
			/// </summary>
			public static class JobListItem {

				#region Constant Key Names

				private const string HideStatusKey = "JOB_LIST_ITEM_HIDE_STATUS_KEY";
				private const string HideJobIdKey = "JOB_LIST_ITEM_HIDE_JOB_ID_KEY";
				private const string HideDetailsIconKey = "JOB_LIST_ITEM_HIDE_DETAILS_ICON_KEY";

				#endregion // Constant Key Names

				#region Initial Defaults

				/// <summary>
				/// All three job list item parts are hidden until a setting or server code turns
				/// them on.
				/// </summary>
				private static readonly bool HideStatusDefault = true;
				private static readonly bool HideJobIdDefault = true;
				private static readonly bool HideDetailsIconDefault = true;

				#endregion

				/// <summary>
				/// Set whether to hide status.
				/// </summary>
				public static bool HideStatus {
					get { return AppSettings.GetValueOrDefault<bool>(HideStatusKey, HideStatusDefault); }
					set { AppSettings.AddOrUpdateValue<bool>(HideStatusKey, value); }
				}

				/// <summary>
				/// Set whether to hide Job ID.
				/// </summary>
				public static bool HideJobIdentifier {
					get { return AppSettings.GetValueOrDefault<bool>(HideJobIdKey, HideJobIdDefault); }
					set { AppSettings.AddOrUpdateValue<bool>(HideJobIdKey, value); }
				}

				/// <summary>
				/// Set whether to hide details icon.
				/// </summary>
				public static bool HideDetailsIcon {
					get { return AppSettings.GetValueOrDefault<bool>(HideDetailsIconKey, HideDetailsIconDefault); }
					set { AppSettings.AddOrUpdateValue<bool>(HideDetailsIconKey, value); }
				}
			}
		}

	}
}
