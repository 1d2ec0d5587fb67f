/*
 * Describes a kind of job item: two integer ids, name, guid, display name, description, an active
 * flag, and the attribute definitions that items of this type carry.
 * HessianTaskWrapper.GetItemTypes returns lists of these, and each JobItem points at one through
 * MyItemType.
 */
using System;
using System.Collections.Generic;
using au.com.pelreza.mobile.attributemanagement;

namespace au.com.pelreza.mobile.taskmanagement
{
    [Serializable]
    public class ItemType
    {
        #region Private Attributes
        private int itemTypeId;
        /// <summary>
        /// A second integer id beside itemTypeId; the class keeps the two independent and never
        /// derives one from the other.
        /// </summary>
        private int mivozaItemTypeId;
        private string name;
        private string guid;
        private string displayName;
        private string description;
        private bool isActive;

        /// <summary>
        /// Created empty with the object. The setter stores the caller's list itself, so later
        /// changes to that list show through this property.
        /// </summary>
        private List<ItemTypeAttributeDefinition> attributeDefinitions = new List<ItemTypeAttributeDefinition>();
        #endregion

        #region Constructors
        public ItemType()
        {
        }
        #endregion

        #region Public Properties
        public int ItemTypeId
        {
            get { return this.itemTypeId; }
            set { this.itemTypeId = value; }
        }

        public int MivozaItemTypeId
        {
            get { return this.mivozaItemTypeId; }
            set { this.mivozaItemTypeId = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string Guid
        {
            get { return this.guid; }
            set { this.guid = value; }
        }

        public string DisplayName
        {
            get { return this.displayName; }
            set { this.displayName = value; }
        }

        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        public bool IsActive
        {
            get { return this.isActive; }
            set { this.isActive = value; }
        }

        public List<ItemTypeAttributeDefinition> AttributeDefinitions
        {
            get { return this.attributeDefinitions; }
            set { this.attributeDefinitions = value; }
        }

        #endregion
    }
}
