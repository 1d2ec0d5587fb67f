/*
 * Serializable data holder for one attribute definition on an item type. It holds identity,
 * display settings, input pattern, code table, flags and data type, each exposed as a plain
 * get/set property with no checks.
 */
using System;

namespace au.com.pelreza.mobile.attributemanagement
{
    /// <summary>
    /// Serialization captures the private fields, so renaming them changes the serialized form for
    /// formatters that work by field name.
    /// </summary>
    [Serializable]
    public class ItemTypeAttributeDefinition
    {
        private int itemTypeAttributeDefinitionId;
        private string guid;
        private string attrName;
        /// <summary>
        /// Defaults to 0 until set.
        /// </summary>
        private int ordinal;
        private string description;
        private string displayLabel;
        private string displayFormat;
        /// <summary>
        /// Stored as given; this class never compiles or tests the pattern.
        /// </summary>
        private string inputRegex;
        private string codeTableGuid;
        private string validation;
        /// <summary>
        /// The three flags default to false, so a new definition is inactive, not editable and not
        /// mandatory until set.
        /// </summary>
        private bool isActive;
        private bool isEditable;
        private bool isMandatory;
        private string dataTypeGuid;
        private string dataTypeName;

        /// <summary>
        /// Leaves every string field null and every number 0.
        /// </summary>
        public ItemTypeAttributeDefinition()
        {
        }

        public int ItemTypeAttributeDefinitionId
        {
            get { return itemTypeAttributeDefinitionId; }
            set { itemTypeAttributeDefinitionId = value; }
        }

        public string Guid
        {
            get { return guid; }
            set { guid = value; }
        }

        public string AttrName
        {
            get { return attrName; }
            set { attrName = value; }
        }

        public int Ordinal
        {
            get { return ordinal; }
            set { ordinal = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string DisplayLabel
        {
            get { return displayLabel; }
            set { displayLabel = value; }
        }

        public string DisplayFormat
        {
            get { return displayFormat; }
            set { displayFormat = value; }
        }

        public string InputRegex
        {
            get { return inputRegex; }
            set { inputRegex = value; }
        }

        public string CodeTableGuid
        {
            get { return codeTableGuid; }
            set { codeTableGuid = value; }
        }

        public string Validation
        {
            get { return validation; }
            set { validation = value; }
        }

        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; }
        }

        public bool IsMandatory
        {
            get { return isMandatory; }
            set { isMandatory = value; }
        }

        public bool IsEditable
        {
            get { return isEditable; }
            set { isEditable = value; }
        }

        /// <summary>
        /// Holds a data type GUID as text; nothing here checks its form.
        /// </summary>
        public string DataTypeGuid
        {
            get { return dataTypeGuid; }
            set { dataTypeGuid = value; }
        }

        public string DataTypeName
        {
            get { return dataTypeName; }
            set { dataTypeName = value; }
        }
    }
}
