/*
 * Validates, stores and copies job items and their attribute values, and hands item changes to
 * server queue tasks. Update(JobItemAttributeValue) runs an optional regex check first, then saves
 * the value and refreshes the owning item through AttributeManager. For a pickup stop on a
 * pickup-and-delivery job, it then copies the same value to the matching item at the first
 * delivery location. Reads and saves go straight to JobItemRepository. Server work is either
 * enqueued or, for AddItemToServer, invoked before the item is read back.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.taskmanagement;

using WorkForce.BusinessLayer;
using WorkForce.DataAccessLayer;

using Mivoza.Runtime.Logging;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer.Managers
{
	public class JobItemsManager
	{
		public JobItemsManager()
		{
		}

		public static JobItem Get(int jobItemId)
		{
			return JobItemRepository.GetJobItem(jobItemId);
		}

		public static void Save(JobItem jobItem)
		{
			JobItemRepository.Save (jobItem);
		}

		public static bool Update (JobItemAttributeValue jobItemAttributeValue)
		{
			return Update (jobItemAttributeValue, true);
		}

		/// <summary>
		/// Returns true only when the value is non-empty and has been saved. A failed regex check
		/// or a null or empty value returns false, and nothing is written.
		/// </summary>
		public static bool Update (JobItemAttributeValue jobItemAttributeValue, bool validateRegex)
		{
			// validate regex and DON'T save in database if is not valid
			if (validateRegex && jobItemAttributeValue.MyAttributeDefinition.InputRegex != null && jobItemAttributeValue.MyAttributeDefinition.InputRegex.Length > 0)
			{
				// Regex.Match searches anywhere in the input unless the pattern is anchored. With
				// pattern \d+ and value "ab12", the match succeeds. A null value is tested as the
				// empty string.
				Match match = Regex.Match(jobItemAttributeValue.Value ?? string.Empty, jobItemAttributeValue.MyAttributeDefinition.InputRegex, RegexOptions.IgnoreCase);

				if (!match.Success)
				{
					return false;
				}
			}
			// This test also runs when validation is skipped or passed, so a value that matches an
			// empty-permitting pattern is still rejected here when it is empty.
			if (jobItemAttributeValue.Value != null && jobItemAttributeValue.Value.Length > 0)
			{
				JobItemAttributeRepository.Save (jobItemAttributeValue);

				// The item is looked up again by the attribute value's id so that AttributeManager
				// gets the owning JobItem.
				JobItem jobItem = JobItemRepository.GetJobItemForJobItemAttributeValueId (jobItemAttributeValue.JobItemAttributeValueId);
				AttributeManager.UpdateJobItemAttributeValue (jobItem, jobItemAttributeValue);

				//now update the location item attribute value in delivery if it is a pickup and delivery
				try
				{
					JobLocation location = JobItemRepository.GetJobLocationFromJobItemId (jobItem.JobItemId);
					Job job = JobLocationRepository.GetJobFromJobLocationId (location.JobLocationId);
					if (job.MyTaskType.Name == JobManager.PICKUP_AND_DELIVERY_JOB_NAME && location.MyTaskType.Name == JobManager.PICKUP_JOB_NAME)
					{
						// Only the first delivery location is used. If the job has none, the index
						// throws, and the catch below logs it. The method still returns true,
						// because the pickup value is already saved.
						JobLocation deliveryLocation = JobManager.GetDeliveryLocations(job) [0];
						JobItem deliveryItem = null;
						JobItemAttributeValue deliveryItemAttr =
							AttributeManager.FindJobItemAttribute (deliveryLocation, jobItem, jobItemAttributeValue, ref deliveryItem);
						// The delivery copy is written only when a counterpart exists and its
						// value actually differs, which avoids redundant saves.
						if (deliveryItem != null && deliveryItemAttr != null && jobItemAttributeValue.Value != deliveryItemAttr.Value)
						{
							deliveryItemAttr.Value = jobItemAttributeValue.Value;
							JobItemAttributeRepository.Save (deliveryItemAttr);
							AttributeManager.UpdateJobItemAttributeValue (deliveryItem, deliveryItemAttr);
						}
					}
				}
				catch (Exception ex)
				{
					Log.LogErrorStr ("Failed to update delivery location item attribute", ex);
				}

				return true;
			}

			return false;
		}

		public static void Update (JobItem jobItem)
		{
			JobItemRepository.Save (jobItem);
		}

		public static void Update (JobItem[] jobItems)
		{
			foreach (JobItem item in jobItems)
			{
				JobItemRepository.Save (item);
			}
		}

		public static List<ItemType> GetItemTypes ()
		{
			return JobItemRepository.GetItemTypes ();
		}

		public static void GetItemTypesFromServer (string driverGUID)
		{
			new TaskQueueGetItemTypes (driverGUID).Enqueue ();
		}

		/// <summary>
		/// Failures are logged and turned into false rather than thrown, so callers must check the
		/// result.
		/// </summary>
		public static bool SaveItemTypes (List<ItemType> itemTypes)
		{
			bool result = true;
			try
			{
				JobItemRepository.Save (itemTypes);
			}
			catch (Exception ex)
			{
				Log.LogErrorStr ("Failed to Save Item Types", ex);
				result = false;
			}

			return result;
		}

		public static JobItem AddItemToServer (int jobId, JobItem item)
		{
			// Invoke is used here instead of Enqueue, and the item is read back by its JobItemId
			// only after Invoke returns.
			new TaskQueueAddItem (jobId, item).Invoke ();
			//the item id will be updated after it is saved on the server.  return the saved item
			return JobItemRepository.GetJobItem (item.JobItemId);
		}

		public static void AddItemsToServer (int jobId, JobItem[] items)
		{
			new TaskQueueAddItems (jobId, items).Enqueue ();
		}

		/// <summary>
		/// Copies the item-type, quantity, description and correlation data, and builds new
		/// attribute value objects. Ids are not assigned here, so the clone carries whatever
		/// defaults the constructors give.
		/// </summary>
		public static JobItem CloneItem (JobItem jobItem)
		{
			JobItem clonedItem = new JobItem ();
			clonedItem.MyItemType = jobItem.MyItemType;
			clonedItem.PlannedQuantity = jobItem.PlannedQuantity;
			clonedItem.ActualQuantity = jobItem.ActualQuantity;
			clonedItem.Description = jobItem.Description;
			clonedItem.ReasonCodeGUID = jobItem.ReasonCodeGUID;
			clonedItem.CorrelationGuid = jobItem.CorrelationGuid;

			foreach (JobItemAttributeValue value in jobItem.AttributeValues)
			{
				JobItemAttributeValue clonedItemAttributeValue = CloneAttribute (value);
				clonedItem.AttributeValues.Add (clonedItemAttributeValue);
			}

			return clonedItem;
		}

		private static JobItemAttributeValue CloneAttribute (JobItemAttributeValue value)
		{
			return new JobItemAttributeValue ()
			{
				MyAttributeDefinition = value.MyAttributeDefinition,
				ContentType = value.ContentType,
				Value = value.Value
			};
		}

		public static bool HasBarCode (JobItem jobItem)
		{
			// A plain barcode type is matched with == (case-sensitive), while the barcode-list
			// type is matched ignoring case. A null attribute list gives false.
			return jobItem.AttributeValues == null ? false : jobItem.AttributeValues.Exists (a => a.MyAttributeDefinition != null && (a.MyAttributeDefinition.DataTypeGuid == AttributeManager.TYPEGUID_Barcode || AttributeManager.TYPEGUID_BarcodeList.Equals (a.MyAttributeDefinition.DataTypeGuid, StringComparison.CurrentCultureIgnoreCase)));
		}

		public static string GetBarCode (JobItem jobItem)
		{
			if (jobItem.AttributeValues == null)
			{
				return null;
			}

			// Returns the value of the first barcode attribute found under the same rules as
			// HasBarCode, or null when there is no list or no match.
			JobItemAttributeValue attrValue = jobItem.AttributeValues.Find (a => a.MyAttributeDefinition != null && (a.MyAttributeDefinition.DataTypeGuid == AttributeManager.TYPEGUID_Barcode || AttributeManager.TYPEGUID_BarcodeList.Equals (a.MyAttributeDefinition.DataTypeGuid, StringComparison.CurrentCultureIgnoreCase)));
			return attrValue != null ? attrValue.Value : null;
		}
	}
}
