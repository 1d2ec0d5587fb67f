/*
 * Persists app state (the current job, location and item ids and a location ordering) as text rows
 * in a key-value table, read and written through KeyValueRepository. Nothing is cached, so every
 * getter queries by key and every setter queries first, then saves only when the stored text would
 * change. Ints are stored as decimal text and the location order as a comma-joined list. Clearing
 * a value sets the row's Value to null rather than deleting the row.
 */
using System;
using System.Text;

using WorkForce.DataAccessLayer;

namespace WorkForce {
	public static class AppStateManager {
		
		/// <summary>
		/// Gets the current job id.
		/// </summary>
		/// <value>The current job id.</value>
		public static int? CurrentJobId {
			get {
				return getIntValue(JOB_ID);
			}
			set {
				setIntValue(JOB_ID, value);
			}
		}

		/// <summary>
		/// Gets the current location id.
		/// </summary>
		/// <value>The current location id.</value>
		public static int? CurrentLocationId {
			get {
				return getIntValue(LOCATION_ID);
			}
			set {
				setIntValue(LOCATION_ID, value);
			}
		}

		/// <summary>
		/// Gets the current(/last) item id.
		/// </summary>
		/// <value>The current item id.</value>
		public static int? CurrentItemId {
			get {
				return getIntValue(ITEM_ID);
			}
			set {
				setIntValue(ITEM_ID, value);
			}
		}

		/// <summary>
		/// Gets or sets the location order.
		/// </summary>
		/// <value>The location order.</value>
		public static int[] LocationOrder {
			get {
				string locOrder = getStringValue(LOCATION_ORDER);
				// For example, the stored text "3,1,2" splits into three parts and returns {3, 1,
				// 2}. A missing or cleared row returns an empty array, never null.
				if (!string.IsNullOrEmpty(locOrder)) {
					string[] arr = locOrder.Split(new char[] { ',' });
					int[] ids = new int[arr.Length];
					for (int idx = 0; idx < ids.Length; idx++) {
						ids[idx] = Int32.Parse(arr[idx]);
					}
					return ids;
				} else {
					return new int[0];
				}
			}
			set {
				// Null and empty arrays both clear the row, so both read back as an empty array.
				if (value == null || value.Length == 0) {
					setStringValue(LOCATION_ORDER, null);
				} else {
					StringBuilder sb = new StringBuilder();
					// The loop stops one short so the last id is appended without a trailing
					// comma; {3,1,2} becomes "3,1,2".
					for (int idx = 0; idx < value.Length - 1; idx++) {
						sb.AppendFormat("{0},", value[idx]);
					}
					sb.Append(value[value.Length - 1]);
					setStringValue(LOCATION_ORDER, sb.ToString());
				}
			}
		}

		// DIY key-value store :(

		private static readonly string USERNAME = "Username";
		private static readonly string VEHICLE_NAME = "VehicleName";
		private static readonly string JOB_ID = "JobId";
		private static readonly string LOCATION_ID = "LocationId";
		private static readonly string ITEM_ID = "ItemId";
		private static readonly string LOCATION_ORDER = "LocationOrder";

		/// <summary>
		/// Returns null both when no row exists for the key and when the row's value was cleared.
		/// </summary>
		private static string getStringValue(string key) {
			KeyValue kv = KeyValueRepository.GetByKey(key);
			return kv != null ? kv.Value : null;
		}
		
		private static void setStringValue(string key, string value) {
			KeyValue kv = KeyValueRepository.GetByKey(key);
			// Writes are skipped when clearing a row that is absent or already null, and when the
			// new text equals the stored text.
			if (value == null) {
				// To clear the value
				if (kv != null && kv.Value != null) {
					kv.Value = null;
					KeyValueRepository.Save(kv);
				}
			} else {
				// To insert/update value
				if (kv == null) {
					// Not existing
					kv = new KeyValue() { Key = key, Value = value };
					KeyValueRepository.Save(kv);
				} else {
					// Existing
					if (value != kv.Value) {
						kv.Value = value;
						KeyValueRepository.Save(kv);
					}
				}
			}
		}

		/// <summary>
		/// int.Parse throws on null, and that exception is caught, so a missing row, a cleared
		/// value and non-numeric text all read back as null.
		/// </summary>
		private static int? getIntValue(string key) {
			var kv = KeyValueRepository.GetByKey(key);
			if (kv == null)
				return null;
			else {
				try {
					return int.Parse(kv.Value);
				} catch (Exception) {
					return null;
				}
			}
		}

		private static void setIntValue(string key, int? value) {
			var kv = KeyValueRepository.GetByKey(key);
			if (!value.HasValue) {
				// To clear the value
				if (kv != null && kv.Value != null) {
					kv.Value = null;
					KeyValueRepository.Save(kv);
				}
			} else {

				// To insert/update value
				if (kv == null) {
					kv = new KeyValue() { Key = key, Value = value.Value.ToString() };
					KeyValueRepository.Save(kv);
				} else {
					// The comparison is on decimal text; setting 42 when "42" is stored does not
					// save.
					if (value.Value.ToString() != kv.Value) {
						kv.Value = value.Value.ToString();
						KeyValueRepository.Save(kv);
					}
				}
			}
		}
	}
}
