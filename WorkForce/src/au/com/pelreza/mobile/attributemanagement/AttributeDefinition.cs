/*
 * Holds the descriptive settings for one attribute as plain get/set properties with no checks of
 * their own. These include its label, display format, input pattern, validation text, data type,
 * and its active, editable and mandatory flags.
 */
using System;

namespace au.com.pelreza.mobile.attributemanagement
{
  /// <summary>
  /// [Serializable] makes the private fields the serialized state for .NET runtime formatters.
  /// Renaming a field changes the stored form even when the property name stays the same.
  /// </summary>
  [Serializable]
    public class AttributeDefinition
    {
      /// <summary>
      /// Defaults to 0 on a new instance, like ordinal; every string field starts as null.
      /// </summary>
      private int attributeDefinitionId;
      private string guid;
      private string attrName;
      private int ordinal;
      private string description;
      private string displayLabel;
      private string displayFormat;
      /// <summary>
      /// Kept as plain text; nothing in this class compiles it or tests input against it.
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
      /// <summary>
      /// DataTypeGuid and DataTypeName are stored separately and never kept in step here; setting
      /// one leaves the other unchanged.
      /// </summary>
      private string dataTypeGuid;
	  private string dataTypeName;
	
      public AttributeDefinition ()
	  {
      }

      #region Properties
		
      public int AttributeDefinitionId
        {
            get { return this.attributeDefinitionId; }
            set { this.attributeDefinitionId = value; }
        }
		
		public string Guid
        {
            get { return this.guid; }
            set { this.guid = value; }
        }

        public string AttrName
        {
            get { return this.attrName; }
            set { this.attrName = value; }
        }
		
		public int Ordinal
        {
            get { return this.ordinal; }
            set { this.ordinal = value; }
        }
		
		public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }
		
		public string DisplayLabel
        {
            get { return this.displayLabel; }
            set { this.displayLabel = value; }
        }
		
		public string DisplayFormat
        {
            get { return this.displayFormat; }
            set { this.displayFormat = value; }
        }
		
		public string InputRegex
        {
            get { return this.inputRegex; }
            set { this.inputRegex = value; }
        }
		
		public string CodeTableGuid
        {
            get { return this.codeTableGuid; }
            set { this.codeTableGuid = value; }
        }
		
		public string Validation
        {
            get { return this.validation; }
            set { this.validation = value; }
        }
		
		public bool IsActive
        {
            get { return this.isActive; }
            set { this.isActive = value; }
        }
		
		public bool IsMandatory
        {
            get { return this.isMandatory; }
            set { this.isMandatory = value; }
        }
		
		public bool IsEditable
        {
            get { return this.isEditable; }
            set { this.isEditable = value; }
        }
		
		public string DataTypeGuid
        {
            get { return this.dataTypeGuid; }
            set { this.dataTypeGuid = value; }
        }

		public string DataTypeName
        {
            get { return this.dataTypeName; }
            set { this.dataTypeName = value; }
        }
		#endregion

    }


}
