/*
 * Holds one POD: integer ids, guid, an image carried as a Base64 string with its image type, a
 * name, a PodType, created and modified times, and attribute values. JobLocation keeps a list of
 * these, and HessianTaskWrapper sends them singly or as arrays.
 */
using System;
using System.Collections.Generic;
using au.com.pelreza.mobile.attributemanagement;

namespace au.com.pelreza.mobile.taskmanagement
{
    [Serializable]
    public class POD
    {
        #region Private Attributes
        private int podId;
        private int mivoZaPodID;
        private string guid;
        /// <summary>
        /// The image is text, not bytes; nothing here checks that it is valid Base64 or matches
        /// imageType.
        /// </summary>
        private string base64Image;
        private string imageType;
        private string podName;
        /// <summary>
        /// A reference to a PodType that may be shared, and null until set.
        /// </summary>
        private PodType podType;
		/// <summary>
		/// Both times default to DateTime.MinValue and change only when set from outside.
		/// </summary>
		private DateTime createdOn;
		private DateTime lastModifiedOn;

        /// <summary>
        /// Starts empty; the setter keeps the caller's list reference.
        /// </summary>
        private List<PODAttributeValue> attributeValues = new List<PODAttributeValue>();
        #endregion

        #region Constructors
        public POD()
        {
        }
        #endregion

        #region Public Properties
        public int PodId
        {
            get { return this.podId; }
            set { this.podId = value; }
        }

        public int MivoZaPodID
        {
            get { return this.mivoZaPodID; }
            set { this.mivoZaPodID = value; }
        }

        public string Base64Image
        {
            get { return this.base64Image; }
            set { this.base64Image = value; }
        }

        public string ImageType
        {
            get { return this.imageType; }
            set { this.imageType = value; }
        }

        public string PodName
        {
            get { return this.podName; }
            set { this.podName = value; }
        }

        public PodType PodType
        {
            get { return this.podType; }
            set { this.podType = value; }
        }

        public List<PODAttributeValue> AttributeValues
        {
            get { return this.attributeValues; }
            set { this.attributeValues = value; }
        }
		
		 public DateTime CreatedOn
        {
            get { return this.createdOn; }
            set { this.createdOn = value; }
        }
		
		public DateTime LastModifiedOn
        {
            get { return this.lastModifiedOn; }
            set { this.lastModifiedOn = value; }
        }
		
		public string Guid
        {
            get { return this.guid; }
            set { this.guid = value; }
        }

        #endregion
    }
}
