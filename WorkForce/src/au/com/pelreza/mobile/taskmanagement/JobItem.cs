/*
 * Holds one item on a job location: its integer ids, guid and correlation guid, planned and actual
 * quantities, description, reason code guid, item type and attribute values. Arrays of these
 * travel through HessianTaskWrapper's AddItems and UpdateItems, and single ones through AddItem,
 * UpdateItem and RemoveItem.
 */
using System;
using System.Collections.Generic;
using au.com.pelreza.mobile.attributemanagement;

namespace au.com.pelreza.mobile.taskmanagement
{
    [Serializable]
    public class JobItem
    {
        #region Private Attributes
        private int jobItemId;
        private int mivozaItemId;        
        private string guid;
        private string correlationGuid;
        /// <summary>
        /// Both quantities are plain ints that default to 0. Nothing relates actual to planned or
        /// rejects negative values.
        /// </summary>
        private int plannedQuantity;
        private int actualQuantity;
        private ItemType itemType;
        private string description;
        /// <summary>
        /// A guid string with no format check; null until set.
        /// </summary>
        private string reasonCodeGUID;

        /// <summary>
        /// Created empty. The setter stores the caller's list reference and may set null.
        /// </summary>
        private List<JobItemAttributeValue> attributeValues = new List<JobItemAttributeValue>();
        #endregion

        #region Constructors
        public JobItem()
        {
        }
        #endregion

        #region Public Properties
        public int JobItemId
        {
            get { return this.jobItemId; }
            set { this.jobItemId = value; }
        }

        public int MivozaItemId
        {
            get { return this.mivozaItemId; }
            set { this.mivozaItemId = value; }
        }

        public string Guid
        {
            get { return this.guid; }
            set { this.guid = value; }
        }

        public string CorrelationGuid
        {
            get { return this.correlationGuid; }
            set { this.correlationGuid = value; }
        }

        public int PlannedQuantity
        {
            get { return this.plannedQuantity; }
            set { this.plannedQuantity = value; }
        }

        public int ActualQuantity
        {
            get { return this.actualQuantity; }
            set { this.actualQuantity = value; }
        }

        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public List<JobItemAttributeValue> AttributeValues
        {
            get { return this.attributeValues; }
            set { this.attributeValues = value; }
        }
        public string ReasonCodeGUID
        {
            get { return this.reasonCodeGUID; }
            set { this.reasonCodeGUID = value; }
        }
        /// <summary>
        /// References a possibly shared ItemType, so changing that object's properties changes it
        /// for every item pointing at it.
        /// </summary>
        public ItemType MyItemType
        {
            get { return this.itemType; }
            set { this.itemType = value; }
        }
        #endregion
    }
}
