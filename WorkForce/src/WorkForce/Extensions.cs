using System;
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.BusinessLayer;
using WorkForce.BusinessLayer.Managers;

namespace WorkForce {
	/// <summary>
	/// Custom extension methods
	/// </summary>
	public static class Extensions {

		public static bool IsPickup(this JobLocation location) {
			// A null task type counts as neither a pickup nor a delivery.
			return location.MyTaskType != null && location.MyTaskType.Name == JobManager.PICKUP_JOB_NAME;
		}

		public static bool IsDelivery(this JobLocation location) {
			return location.MyTaskType != null && location.MyTaskType.Name == JobManager.DELIVERY_JOB_NAME;
		}

		public static bool IsAtLocation(this JobLocation location) {
			// The null status check guards only the delivery branch; the pickup branch compares
			// status directly.
			return
				(
					location.status != null
					&&
					location.IsDelivery() && location.status == JobStateManagement.GetDeliveryStatus(JobStateManagement.DELIVERY_STATUS.ARRIVED_DELIVERY)
				)
				||
				(location.IsPickup() && location.status == JobStateManagement.GetPickupStatus(JobStateManagement.PICKUP_STATUS.ARRIVED_PICKUP));
		}
		

		/// <summary>
		/// Determines whether one or more items have been actioned
		/// by looking for one of out-of-stock, damaged or returned
		/// shifted items. Both pickup and delivery are supported.
		/// Recommend to check child item rule first to reject 
		/// those passing rule.
		/// </summary>
		/// <returns>
		///   <c>true</c> if has actioned some items; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='location'>
		/// Job Location.
		/// </param>
		public static bool HasActionedSomeItems(this JobLocation location) {
			// An item counts as actioned if any quantity was taken or a reason code was set; a
			// null list gives false.
			return location.Items != null && location.Items.Exists(
				i => i.ActualQuantity > 0 || (i.ReasonCodeGUID != null));
		}
		
		/// <summary>
		/// Determines whether all items have been actioned.
		/// This applies for both pickup and delivery and make use of ReasonCodeGUID
		/// property, which is set for out-of-stock, damaged, or returned case. Therefore,
		/// the criteria for an actioned item is (ActualQuantity > 0) or (ReasonCodeGUID != null).
		/// </summary>
		/// <returns>
		///   <c>true</c> if all items are actioned in this location; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='location'>
		/// Job Location.
		/// </param>
		public static bool HasActionedAllItems(this JobLocation location) {
			// An empty list gives true, because TrueForAll is vacuously true; a null list gives
			// false.
			return location.Items != null && location.Items.TrueForAll(
				i => (
					(i.ActualQuantity > 0 && i.ActualQuantity >= i.PlannedQuantity) &&
					(!HasBarCodeAttribute(i) || !string.IsNullOrEmpty(GetBarCode(i)))
				) || (
					(i.ReasonCodeGUID != null)
				));
		}

		/// <summary>
		/// Get attribute value by name.
		/// </summary>
		/// <returns>
		/// The attribute value object whose attribute definition's name matches the input name.
		/// </returns>
		/// <param name='job'>
		/// Job
		/// </param>
		/// <param name='attributeName'>
		/// Name of attribute.
		/// </param>
		/// <exception cref='ArgumentNullException'>
		/// Thrown when the argument attributeName is a null value.
		/// </exception>
		public static JobAttributeValue GetAttribute(this Job job, string attributeName) {

			// A null name throws, but a null job is not checked and fails on the AttributeValues
			// access.
			if (attributeName == null) {
				throw new ArgumentNullException("attributeName");
			}
				
			if (job.AttributeValues != null && job.AttributeValues.Count > 0) {
				// loop
				foreach (JobAttributeValue value in job.AttributeValues) {
					// The first match by exact, case-sensitive AttrName wins; values with no
					// definition are skipped.
					if (value.MyAttributeDefinition != null && attributeName == value.MyAttributeDefinition.AttrName) {
						return value;
					}
				}
			}

			return null;
		}
		
		/// <summary>
		/// Get attribute value by name.
		/// </summary>
		/// <returns>
		/// The attribute value object whose attribute definition's name matches the input name.
		/// </returns>
		/// <param name='jobLocation'>
		/// Job Location.
		/// </param>
		/// <param name='attributeName'>
		/// Name of attribute.
		/// </param>
		/// <exception cref='ArgumentNullException'>
		/// Thrown when the argument attributeName is a null value.
		/// </exception>
		public static JobLocationAttributeValue GetAttribute(this JobLocation jobLocation, string attributeName) {

			if (attributeName == null) {
				throw new ArgumentNullException("attributeName");
			}
				
			if (jobLocation.AttributeValues != null && jobLocation.AttributeValues.Count > 0) {
				// loop
				foreach (JobLocationAttributeValue value in jobLocation.AttributeValues) {
					// Only the first value whose definition name matches exactly is returned.
					if (value.MyAttributeDefinition != null && attributeName == value.MyAttributeDefinition.AttrName) {
						return value;
					}
				}
			}

			return null;
		}
		
		/// <summary>
		/// Check whether the given location is depot.
		/// </summary>
		/// <returns>
		/// If is depot, return true; otherwise, return false.
		/// </returns>
		/// <param name='jobLocation'>
		/// Job Location.
		/// </param>
		public static bool IsDepot(this JobLocation jobLocation) {
			JobLocationAttributeValue attr = jobLocation.GetAttribute("IsDepot");
            bool b = false;
            // A missing attribute or a value that is not "true"/"false" (case-insensitive) counts
            // as not a depot.
            return attr != null ? (bool.TryParse(attr.Value, out b) ? b : false) : false;
		}

		public static bool HasBarcodeAttribute(this Job job) {
			// For a job, only the single Barcode type counts, not BarcodeList, unlike the JobItem
			// overloads.
			return job.AttributeValues == null ? false : job.AttributeValues.Exists(
				a => (a.MyAttributeDefinition != null) && (AttributeManager.TYPEGUID_Barcode.Equals(a.MyAttributeDefinition.DataTypeGuid, StringComparison.OrdinalIgnoreCase)));
		}

		public static JobAttributeValue GetBarcodeAttribute(this Job job) {
			return job.AttributeValues == null ? null : job.AttributeValues.Find(
				a => (a.MyAttributeDefinition != null) && (AttributeManager.TYPEGUID_Barcode.Equals(a.MyAttributeDefinition.DataTypeGuid, StringComparison.OrdinalIgnoreCase)));
		}

		public static string GetBarCode(this Job job) {
			JobAttributeValue jav = job.GetBarcodeAttribute();
			return jav != null ? jav.Value : null;
		}

		public static void SetBarCode(this Job job, string value) {
			JobAttributeValue jav = job.GetBarcodeAttribute();
			// A job without a barcode attribute is left unchanged and the value is dropped.
			if (jav != null) {
				// Existing, set new value
				jav.Value = value;
			}
		}
		
	
		/// <summary>
		/// Gets the attribute.
		/// </summary>
		/// <returns>The attribute.</returns>
		/// <param name="jobItem">Job item.</param>
		/// <param name="attributeName">Attribute name.</param>
		public static JobItemAttributeValue GetAttribute(this JobItem jobItem, string attributeName) {

			if (attributeName == null) {
				throw new ArgumentNullException("attributeName");
			}
				
			if (jobItem.AttributeValues != null && jobItem.AttributeValues.Count > 0) {
				// loop
				foreach (JobItemAttributeValue value in jobItem.AttributeValues) {
					if (value.MyAttributeDefinition != null && attributeName == value.MyAttributeDefinition.AttrName) {
						return value;
					}
				}
			}

			return null;
		}

		public static bool HasBarCodeAttribute(this JobItem jobItem) {
			// If AttributeValues is null the result is false even when the item type defines a
			// barcode, because the type check lives inside the non-null branch.
			return
				jobItem.AttributeValues != null
					? jobItem.AttributeValues.Exists(
						a => (a.MyAttributeDefinition != null) && (AttributeManager.TYPEGUID_Barcode.Equals(a.MyAttributeDefinition.DataTypeGuid, StringComparison.OrdinalIgnoreCase) || AttributeManager.TYPEGUID_BarcodeList.Equals(a.MyAttributeDefinition.DataTypeGuid, StringComparison.OrdinalIgnoreCase)))
					  ||
					  (jobItem.MyItemType != null && jobItem.MyItemType.AttributeDefinitions != null
						&& jobItem.MyItemType.AttributeDefinitions.Find(a => AttributeManager.TYPEGUID_Barcode.Equals(a.DataTypeGuid, StringComparison.OrdinalIgnoreCase) || AttributeManager.TYPEGUID_BarcodeList.Equals(a.DataTypeGuid, StringComparison.OrdinalIgnoreCase)) != null)
					:
					false;
		}

		public static JobItemAttributeValue GetBarcodeAttribute(this JobItem jobItem) {
			return jobItem.AttributeValues == null ? null : jobItem.AttributeValues.Find(
				a => (a.MyAttributeDefinition != null) && (AttributeManager.TYPEGUID_Barcode.Equals(a.MyAttributeDefinition.DataTypeGuid, StringComparison.OrdinalIgnoreCase) || AttributeManager.TYPEGUID_BarcodeList.Equals(a.MyAttributeDefinition.DataTypeGuid, StringComparison.OrdinalIgnoreCase)));
		}

		public static string GetBarCode(this JobItem jobItem) {
			if (jobItem.AttributeValues == null)
				return null;
			// This matches both Barcode and BarcodeList types and returns the first one found.
			JobItemAttributeValue jav = jobItem.AttributeValues.Find(
				a => (a.MyAttributeDefinition != null) && (AttributeManager.TYPEGUID_Barcode.Equals(a.MyAttributeDefinition.DataTypeGuid, StringComparison.OrdinalIgnoreCase) || AttributeManager.TYPEGUID_BarcodeList.Equals(a.MyAttributeDefinition.DataTypeGuid, StringComparison.OrdinalIgnoreCase)));
			return jav != null ? jav.Value : null;
		}

		public static void SetBarcode(this JobItem jobItem, string value) {
			JobItemAttributeValue jav = jobItem.GetBarcodeAttribute();
			// With no existing value, one is built from the item type's barcode definition; if
			// there is none, nothing happens.
			if (jav == null) {
				// Need to create the barcode attribute value
				if (jobItem.MyItemType != null && jobItem.MyItemType.AttributeDefinitions != null) {
					ItemTypeAttributeDefinition itad = jobItem.MyItemType.AttributeDefinitions.Find(
						a => AttributeManager.TYPEGUID_Barcode.Equals(a.DataTypeGuid, StringComparison.OrdinalIgnoreCase) || AttributeManager.TYPEGUID_BarcodeList.Equals(a.DataTypeGuid, StringComparison.OrdinalIgnoreCase));
					if (itad != null) {
						JobItemAttributeValue jav2 = new JobItemAttributeValue() {
							MyAttributeDefinition = new AttributeDefinition() {
								AttributeDefinitionId = itad.ItemTypeAttributeDefinitionId,
								Guid = itad.Guid,
								AttrName = itad.AttrName,
								Ordinal = itad.Ordinal,
								Description = itad.Description,
								DisplayFormat = itad.DisplayFormat,
								DisplayLabel = itad.DisplayLabel,
								InputRegex = itad.InputRegex,
								CodeTableGuid = itad.CodeTableGuid,
								Validation = itad.Validation,
								IsActive = itad.IsActive,
								IsEditable = itad.IsEditable,
								IsMandatory = itad.IsMandatory,
								DataTypeGuid = itad.DataTypeGuid,
								DataTypeName = itad.DataTypeName,
							},
							Value = value
						};
						if (jobItem.AttributeValues == null)
							jobItem.AttributeValues = new System.Collections.Generic.List<JobItemAttributeValue>();
						jobItem.AttributeValues.Add(jav2);
					}
				}
			} else {
				// Existing, set new value
				jav.Value = value;
			}
		}

		public static ItemTypeAttributeDefinition GetBarcodeAttributeDefinition(this ItemType itemType) {
			// The first Barcode or BarcodeList definition is returned; null means none, or no
			// definitions at all.
			return itemType.AttributeDefinitions != null
				? itemType.AttributeDefinitions.Find(a => AttributeManager.TYPEGUID_Barcode.Equals(a.DataTypeGuid, StringComparison.OrdinalIgnoreCase) || AttributeManager.TYPEGUID_BarcodeList.Equals(a.DataTypeGuid, StringComparison.OrdinalIgnoreCase))
				: null;
		}
	}
}
