using Android.Content;
using Android.Preferences;
using au.com.pelreza.mobile.codetablemanagement;
using WorkForce.Configuration;
using WorkForce.Tests.Runtime;
using Xunit;

namespace WorkForce.Tests.Core
{
	/// <summary>
	/// Settings over the settings plugin: one store with the settings screen (the default shared
	/// preferences), defaults for keys never set, and the PDA-config code table applied by tag.
	/// </summary>
	[Collection(SharedStatics.Name)]
	public class SettingsTests : Sandbox
	{
		static ISharedPreferences Store {
			get { return PreferenceManager.GetDefaultSharedPreferences(global::Android.App.Application.Context); }
		}

		[Fact]
		public void SettingsNeverStoredReadTheirDefaults()
		{
			Store.Edit().Remove("VEHICLE_KEY").Remove("GPS_UPDATE_KEY").Remove("CLEAR_DB_KEY")
				.Remove("GPS_DISTANCE_FILTER_KEY").Remove("WORKFLOW_STYLE").Remove("JOB_LIST_ITEM_HIDE_JOB_ID_KEY").Remove("JOB_DUE_DATE_FORMAT_KEY").Commit();

			Assert.Equal("Vehicle", Settings.Vehicle);
			Assert.Equal(30, Settings.GPSUpdatePeriod);
			Assert.False(Settings.ClearDB);
			Assert.Equal(10.0f, Settings.GPSDistanceFilter);
			Assert.Equal(WorkflowStyle.JobBased, Settings.WorkflowStyle);
			Assert.True(Settings.UI.JobListItem.HideJobIdentifier);
			// An afternoon due time keeps its hour.
			Assert.Equal("15/12/2026 13:30", new System.DateTime(2026, 12, 15, 13, 30, 0).ToString(Settings.JobDueDateFormat));
		}

		[Fact]
		public void SettingsAndTheSettingsScreenShareOneStore()
		{
			Settings.Server = "http://127.0.0.1:8080";
			Settings.GPSBatchSize = 7;
			Settings.EnableGPSHeading = true;
			Settings.GPSDistanceFilter = 2.5f;
			Settings.WorkflowStyle = WorkflowStyle.LocationBased;
			// The settings screen writes the store directly.
			Store.Edit().PutString("DEVICE_ID_KEY", "Dev9").Commit();

			Assert.Equal("http://127.0.0.1:8080", Store.GetString("SERVER_KEY", null));
			Assert.Equal(7, Store.GetInt("GPS_BATCH_SIZE_KEY", 0));
			Assert.True(Store.GetBoolean("ENABLE_GPS_HEADING_KEY", false));
			Assert.Equal(2.5f, Store.GetFloat("GPS_DISTANCE_FILTER_KEY", 0));
			Assert.Equal("LocationBased", Store.GetString("WORKFLOW_STYLE", null));
			Assert.Equal(WorkflowStyle.LocationBased, Settings.WorkflowStyle);
			Assert.Equal("Dev9", Settings.DeviceID);
		}

		[Fact]
		public void APdaConfigCodeTableSetsTheSettingsItsTagsName()
		{
			Settings.Username = "PDA";
			Settings.GPSDistanceFilter = 1.0f;
			Settings.GPSUpdatePeriod = 30;

			Settings.UpdateSettings(new[] {
				new Code { Tag = "TestBarcode", Value = "9310001" },
				new Code { Tag = "GPSBatchSize", Value = "12" },
				new Code { Tag = "ShowItemDetails", Value = "TRUE" },
				// A tag reaches a property of a nested class.
				new Code { Tag = "HideStatus", Value = "false" },
				new Code { Tag = "WorkflowStyle", Value = "LocationBased" },
				new Code { Tag = "NoSuchSetting", Value = "x" },
				// Only a value of a settable type is applied: a float setting is left alone.
				new Code { Tag = "GPSDistanceFilter", Value = "9.5" },
				// A value that does not convert is logged and the codes after it still apply.
				new Code { Tag = "GPSUpdatePeriod", Value = "30s" },
				new Code { Tag = "Username", Value = "driver7" },
			});

			Assert.Equal("9310001", Settings.TestBarcode);
			Assert.Equal(12, Settings.GPSBatchSize);
			Assert.True(Settings.ShowItemDetails);
			Assert.False(Settings.UI.JobListItem.HideStatus);
			Assert.Equal(WorkflowStyle.LocationBased, Settings.WorkflowStyle);
			Assert.Equal(1.0f, Settings.GPSDistanceFilter);
			Assert.Equal(30, Settings.GPSUpdatePeriod);
			Assert.Equal("driver7", Settings.Username);
			Assert.False(Store.Contains("NoSuchSetting"));
		}
	}
}
