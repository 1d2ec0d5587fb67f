/*
 * Builds the Catnap object-relational mapping for the workforce domain by tying each domain class
 * to a table name, an integer id, plain value columns, single references to other mapped classes,
 * and child lists. Get only hands back a delegate, so nothing is mapped until the caller invokes
 * it with an IDomainMappable, which then receives one Entity registration per class in the order
 * written. Each child list is stored through a parent id column in the child table, loads together
 * with its owner and cascades saves and deletes. As a result a Job, its JobLocations, JobItems,
 * PODs and their attribute values load, save and delete as one tree. The five attribute value
 * classes for customers, jobs, job items, job locations and PODs share one shape pointing at
 * AttributeDefinition.
 */
using System;
using Catnap.Mapping;
using Catnap.Mapping.Impl;
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.codetablemanagement;
using au.com.pelreza.mobile.devicemanagement;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.geolocationmanagement;
using au.com.pelreza.mobile.messagemanagement;
using au.com.pelreza.mobile.securitymanagement;
using au.com.pelreza.mobile.taskmanagement;
using au.com.pelreza.mobile.vehiclemanagement;

namespace WorkForce.DataLayer
{
    /// <summary>
    /// Holds no state of its own; Get can be called any number of times and each result describes
    /// the same mapping.
    /// </summary>
    public static class DomainMapping
    {		
		/// <summary>
		/// The returned action has to be handed to whatever Catnap setup accepts an Action of
		/// IDomainMappable; calling Get by itself maps nothing.
		/// </summary>
		public static System.Action<IDomainMappable> Get()
		{
			// Every entity below uses an int id mapped with Access.Property, so the id is read and
			// written through the property accessor. Value maps give only a property expression
			// and no column name.
			return delegate(IDomainMappable d){

				// AssingeeGuid is spelled that way on the class itself, and the lambda has to name
				// the property exactly as declared.
				d.Entity<Assignee>(delegate(IEntityMappable<Assignee> e)
				{
				    e.Table("Assignees");

				    e.Map(new IdPropertyMap<Assignee, int>(x => x.AssigneeId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<Assignee, string>(x => x.AssingeeGuid));

				    e.Map(new ValuePropertyMap<Assignee, string>(x => x.AssigneeName));

				    e.Map(new ValuePropertyMap<Assignee, string>(x => x.AssigneeDescription));

				    // A single reference to a Driver. Unlike the child lists further down, no
				    // cascade or lazy option is set on it.
				    e.Map(new BelongsToPropertyMap<Assignee, Driver>(x => x.MyDriver));
				});
				
				// This is the target of the MyAttributeDefinition reference in all five attribute
				// value classes. Its columns match ItemTypeAttributeDefinition except that
				// IsMandatory is listed before IsEditable, and the two are kept in separate
				// tables.
				d.Entity<AttributeDefinition>(delegate (IEntityMappable<AttributeDefinition> e)
				{
				    e.Table("AttributeDefinitions");

				    e.Map(new IdPropertyMap<AttributeDefinition, int>(x => x.AttributeDefinitionId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<AttributeDefinition, string>(x => x.Guid));

				    e.Map(new ValuePropertyMap<AttributeDefinition, string>(x => x.AttrName));

				    e.Map(new ValuePropertyMap<AttributeDefinition, int>(x => x.Ordinal));

				    e.Map(new ValuePropertyMap<AttributeDefinition, string>(x => x.Description));

				    e.Map(new ValuePropertyMap<AttributeDefinition, string>(x => x.DisplayLabel));

				    e.Map(new ValuePropertyMap<AttributeDefinition, string>(x => x.DisplayFormat));

				    e.Map(new ValuePropertyMap<AttributeDefinition, string>(x => x.InputRegex));

				    e.Map(new ValuePropertyMap<AttributeDefinition, string>(x => x.CodeTableGuid));

				    e.Map(new ValuePropertyMap<AttributeDefinition, string>(x => x.Validation));

				    e.Map(new ValuePropertyMap<AttributeDefinition, bool>(x => x.IsActive));

				    e.Map(new ValuePropertyMap<AttributeDefinition, bool>(x => x.IsMandatory));

				    e.Map(new ValuePropertyMap<AttributeDefinition, bool>(x => x.IsEditable));

				    e.Map(new ValuePropertyMap<AttributeDefinition, string>(x => x.DataTypeGuid));

				    e.Map(new ValuePropertyMap<AttributeDefinition, string>(x => x.DataTypeName));
				});
				// The driver is linked only by the DriverGUID string, not by a BelongsTo
				// reference, so the mapping itself makes no connection to the Drivers table.
				d.Entity<Authentication>(delegate (IEntityMappable<Authentication> e)
				{
				    e.Table("Authentications");

				    e.Map(new IdPropertyMap<Authentication, int>(x => x.AuthenticationId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<Authentication, string>(x => x.DriverGUID));

				    e.Map(new ValuePropertyMap<Authentication, string>(x => x.Error));

				    e.Map(new ValuePropertyMap<Authentication, bool>(x => x.IsActive));

				    e.Map(new ValuePropertyMap<Authentication, bool>(x => x.IsAuthenticated));

				    e.Map(new ValuePropertyMap<Authentication, DateTime>(x => x.LastTimeUsed));

				    e.Map(new ValuePropertyMap<Authentication, string>(x => x.Password));

				    e.Map(new ValuePropertyMap<Authentication, string>(x => x.Username));
				});
				
				// Owns its Codes. Lazy(false) loads the list whenever a CodeTables row is loaded,
				// and the cascades carry saves and deletes of a CodeTables through to its Codes.
				d.Entity<CodeTables>(delegate (IEntityMappable<CodeTables> e)
				{
				    e.Table("CodeTables");

				    e.Map(new IdPropertyMap<CodeTables, int>(x => x.CodeTablesId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<CodeTables, string>(x => x.Guid));

				    e.Map(new ValuePropertyMap<CodeTables, string>(x => x.Name));

				    // CodeTables_Id is a column of the Codes table holding the owning CodeTables
				    // id. Code maps no property for it, so that link exists only through this
				    // list.
				    e.Map(new ListPropertyMap<CodeTables, Code>(x => x.Codes)
				        .CascadeDeletes(true)
				        .CascadeSaves(true)
				        .Lazy(false)
				        .ParentIdColumn("CodeTables_Id"));
				});
				
				// Has no reference back to CodeTables. AttributeDefinition and
				// ItemTypeAttributeDefinition point at code tables only through their
				// CodeTableGuid strings.
				d.Entity<Code>(delegate (IEntityMappable<Code> e)
				{
				    e.Table("Codes");

				    e.Map(new IdPropertyMap<Code, int>(x => x.CodeId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<Code, string>(x => x.Value));

				    e.Map(new ValuePropertyMap<Code, string>(x => x.Guid));

				   	e.Map(new ValuePropertyMap<Code, string>(x => x.Tag));
				});
				
				d.Entity<Customer>(delegate (IEntityMappable<Customer> e)
				{
				    e.Table("Customers");

				    e.Map(new IdPropertyMap<Customer, int>(x => x.CustomerId)
				        .Access(Access.Property));

				   	e.Map(new ValuePropertyMap<Customer, string>(x => x.Guid));

				    e.Map(new ValuePropertyMap<Customer, string>(x => x.Name));

				    e.Map(new ValuePropertyMap<Customer, string>(x => x.Description));

				    // Each CustomerAttributeValue row carries Customer_Id, so deleting a Customer
				    // deletes its attribute values as well. Each of those values keeps a plain
				    // reference, with no cascade, to its AttributeDefinition.
				    e.Map(new ListPropertyMap<Customer, CustomerAttributeValue>(x => x.AttributeValues)
				        .CascadeDeletes(true)
				        .CascadeSaves(true)
				        .Lazy(false)
				        .ParentIdColumn("Customer_Id"));
				});

				// Same shape as the Job, JobItem, JobLocation and POD attribute values: an int
				// MivoZaAttributeValueId, the Value text with its ContentType, and a reference to
				// one AttributeDefinition.
				d.Entity<CustomerAttributeValue>(delegate (IEntityMappable<CustomerAttributeValue> e)
				{
				    e.Table("CustomerAttributeValues");

				    e.Map(new IdPropertyMap<CustomerAttributeValue, int>(x => x.CustomerAttributeValueId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<CustomerAttributeValue, int>(x => x.MivoZaAttributeValueId));

				    e.Map(new ValuePropertyMap<CustomerAttributeValue, string>(x => x.Value));

				   	e.Map(new ValuePropertyMap<CustomerAttributeValue, string>(x => x.ContentType));	

				    e.Map(new BelongsToPropertyMap<CustomerAttributeValue, AttributeDefinition>(x => x.MyAttributeDefinition));
				});
				
				// MivozaDeviceId is a string here, while every other Mivoza or MivoZa id in this
				// mapping is an int.
				d.Entity<Device>(delegate (IEntityMappable<Device> e)
				{
				    e.Table("Devices");

				    e.Map(new IdPropertyMap<Device, int>(x => x.DeviceId)
				        .Access(Access.Property));

				   	e.Map(new ValuePropertyMap<Device, string>(x => x.Description));

				    e.Map(new ValuePropertyMap<Device, string>(x => x.Guid));

				    e.Map(new ValuePropertyMap<Device, string>(x => x.MivozaDeviceId));

				    e.Map(new ValuePropertyMap<Device, string>(x => x.TimeZone));

				    e.Map(new ValuePropertyMap<Device, string>(x => x.DeviceType));

				    e.Map(new ValuePropertyMap<Device, string>(x => x.DeviceStatus));
				});
				
				// Driver references one Device and one Vehicle. Assignee points at Driver, so a
				// Job reaches a driver only through MyAssignee and then MyDriver.
				d.Entity<Driver>(delegate (IEntityMappable<Driver> e)
				{
				    e.Table("Drivers");

				    e.Map(new IdPropertyMap<Driver, int>(x => x.DriverId)
				        .Access(Access.Property));

				   	e.Map(new ValuePropertyMap<Driver, string>(x => x.DriverGUID));

				    e.Map(new ValuePropertyMap<Driver, string>(x => x.BusUnitGuid));

				    e.Map(new ValuePropertyMap<Driver, string>(x => x.Fname));

				    e.Map(new ValuePropertyMap<Driver, string>(x => x.Lname));

				    e.Map(new ValuePropertyMap<Driver, string>(x => x.DisplayName));

				    e.Map(new ValuePropertyMap<Driver, string>(x => x.EmailAddress));

				    e.Map(new ValuePropertyMap<Driver, string>(x => x.MobileNumber));

				    e.Map(new ValuePropertyMap<Driver, string>(x => x.Username));

				    e.Map(new ValuePropertyMap<Driver, string>(x => x.Password));

				    e.Map(new BelongsToPropertyMap<Driver, Device>(x => x.MyDevice));

				   	e.Map(new BelongsToPropertyMap<Driver, Vehicle>(x => x.MyVehicle));
				});

				// AttributeDefinitions here is a list of ItemTypeAttributeDefinition rows keyed by
				// ItemType_Id, not of the shared AttributeDefinition entity. Deleting an ItemType
				// deletes those rows too.
				d.Entity<ItemType>(delegate (IEntityMappable<ItemType> e)
				{
				    e.Table("ItemTypes");

				    e.Map(new IdPropertyMap<ItemType, int>(x => x.ItemTypeId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<ItemType, int>(x => x.MivozaItemTypeId));

				    e.Map(new ValuePropertyMap<ItemType, string>(x => x.Name));

				    e.Map(new ValuePropertyMap<ItemType, string>(x => x.Guid));

				    e.Map(new ValuePropertyMap<ItemType, string>(x => x.DisplayName));

				    e.Map(new ValuePropertyMap<ItemType, string>(x => x.Description));

				   	e.Map(new ValuePropertyMap<ItemType, bool>(x => x.IsActive));

				   	e.Map(new ListPropertyMap<ItemType, ItemTypeAttributeDefinition>(x => x.AttributeDefinitions)
				        .CascadeDeletes(true)
				        .CascadeSaves(true)
				        .Lazy(false)
				        .ParentIdColumn("ItemType_Id"));
				});
				
				// Child rows of ItemType, linked by the ItemType_Id column that the owning list
				// writes. Nothing else in this mapping refers to this class.
				d.Entity<ItemTypeAttributeDefinition>(delegate (IEntityMappable<ItemTypeAttributeDefinition> e)
				{
				    e.Table("ItemTypeAttributeDefinitions");

				    e.Map(new IdPropertyMap<ItemTypeAttributeDefinition, int>(x => x.ItemTypeAttributeDefinitionId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<ItemTypeAttributeDefinition, string>(x => x.Guid));

				    e.Map(new ValuePropertyMap<ItemTypeAttributeDefinition, string>(x => x.AttrName));

				    e.Map(new ValuePropertyMap<ItemTypeAttributeDefinition, int>(x => x.Ordinal));

				    e.Map(new ValuePropertyMap<ItemTypeAttributeDefinition, string>(x => x.Description));

				    e.Map(new ValuePropertyMap<ItemTypeAttributeDefinition, string>(x => x.DisplayLabel));

				    e.Map(new ValuePropertyMap<ItemTypeAttributeDefinition, string>(x => x.DisplayFormat));

				    e.Map(new ValuePropertyMap<ItemTypeAttributeDefinition, string>(x => x.InputRegex));

				    e.Map(new ValuePropertyMap<ItemTypeAttributeDefinition, string>(x => x.CodeTableGuid));

				    e.Map(new ValuePropertyMap<ItemTypeAttributeDefinition, string>(x => x.Validation));

				    e.Map(new ValuePropertyMap<ItemTypeAttributeDefinition, bool>(x => x.IsActive));

				    e.Map(new ValuePropertyMap<ItemTypeAttributeDefinition, bool>(x => x.IsEditable));

				    e.Map(new ValuePropertyMap<ItemTypeAttributeDefinition, bool>(x => x.IsMandatory));

				    e.Map(new ValuePropertyMap<ItemTypeAttributeDefinition, string>(x => x.DataTypeGuid));

				    e.Map(new ValuePropertyMap<ItemTypeAttributeDefinition, string>(x => x.DataTypeName));
				});
				
				// This is the root of the deepest tree in the mapping. Loading a Job eagerly
				// brings its Locations and AttributeValues. Each JobLocation then brings its
				// Items, AttributeValues and Pods, and each JobItem and POD brings its own
				// AttributeValues, so one Job load reaches four levels of rows.
				d.Entity<Job>(delegate (IEntityMappable<Job> e)
				{
				    e.Table("Jobs");

				    e.Map(new IdPropertyMap<Job, int>(x => x.JobId)
				        .Access(Access.Property));

				   	// Assignee, Customer and TaskType are plain references. Unlike the two lists
				   	// below, no cascade is configured for them.
				   	e.Map(new BelongsToPropertyMap<Job, Assignee>(x => x.MyAssignee));

				    e.Map(new BelongsToPropertyMap<Job, Customer>(x => x.MyCustomer));

				    // DueDate and the actual start and complete dates are non-nullable DateTime
				    // values, so a job that has not started still stores a date: default(DateTime)
				    // if the property was never assigned.
				    e.Map(new ValuePropertyMap<Job, DateTime>(x => x.DueDate));

				    e.Map(new ValuePropertyMap<Job, DateTime>(x => x.ActualStartDate));

				    e.Map(new ValuePropertyMap<Job, DateTime>(x => x.ActualCompleteDate));

				    e.Map(new ValuePropertyMap<Job, string>(x => x.Identifier));

				    e.Map(new ValuePropertyMap<Job, int>(x => x.MivoZaJobId));

				    e.Map(new ValuePropertyMap<Job, string>(x => x.Notes));

				    e.Map(new ValuePropertyMap<Job, string>(x => x.PaymentType));

				    e.Map(new BelongsToPropertyMap<Job, TaskType>(x => x.MyTaskType));

				    // Priority is text and PriorityOrder an int. Sorting by PriorityOrder compares
				    // numbers (2 before 10), which a sort on the Priority text would not do.
				    e.Map(new ValuePropertyMap<Job, string>(x => x.Priority));

				    e.Map(new ValuePropertyMap<Job, int>(x => x.PriorityOrder));

				    e.Map(new ValuePropertyMap<Job, string>(x => x.PriorityDisplayColour));

				    e.Map(new ValuePropertyMap<Job, string>(x => x.Status));

				    e.Map(new ValuePropertyMap<Job, string>(x => x.TaskState));

				    // Both lists use the column name Job_Id, once in JobLocations and once in
				    // JobAttributeValues. The shared name works because each column lives in its
				    // own child table.
				    e.Map(new ListPropertyMap<Job, JobLocation>(x => x.Locations)
				        .CascadeDeletes(true)
				        .CascadeSaves(true)
				        .Lazy(false)
				        .ParentIdColumn("Job_Id"));

				    e.Map(new ListPropertyMap<Job, JobAttributeValue>(x => x.AttributeValues)
				        .CascadeDeletes(true)
				        .CascadeSaves(true)
				        .Lazy(false)
				        .ParentIdColumn("Job_Id"));
				});

				// Children of Job through Job_Id. They are removed when their Job is deleted.
				d.Entity<JobAttributeValue>(delegate (IEntityMappable<JobAttributeValue> e)
				{
				    e.Table("JobAttributeValues");

				    e.Map(new IdPropertyMap<JobAttributeValue, int>(x => x.JobAttributeValueId)
				        .Access(Access.Property));

					e.Map(new ValuePropertyMap<JobAttributeValue, int>(x => x.MivoZaAttributeValueId));

				    e.Map(new ValuePropertyMap<JobAttributeValue, string>(x => x.Value));

				   	e.Map(new ValuePropertyMap<JobAttributeValue, string>(x => x.ContentType));

				    e.Map(new BelongsToPropertyMap<JobAttributeValue, AttributeDefinition>(x => x.MyAttributeDefinition));
				});
				
				// A JobItem belongs to one JobLocation through the JobLocation_Id column written
				// by JobLocation.Items, and refers to an ItemType without owning it.
				d.Entity<JobItem>(delegate (IEntityMappable<JobItem> e)
				{
				    e.Table("JobItems");

				    e.Map(new IdPropertyMap<JobItem, int>(x => x.JobItemId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<JobItem, int>(x => x.MivozaItemId));

				    e.Map(new ValuePropertyMap<JobItem, string>(x => x.Guid));

				    e.Map(new ValuePropertyMap<JobItem, string>(x => x.CorrelationGuid));

				    e.Map(new ValuePropertyMap<JobItem, int>(x => x.PlannedQuantity));

				    e.Map(new ValuePropertyMap<JobItem, int>(x => x.ActualQuantity));

				    e.Map(new ValuePropertyMap<JobItem, string>(x => x.Description));

				    e.Map(new ValuePropertyMap<JobItem, string>(x => x.ReasonCodeGUID));

				    e.Map(new BelongsToPropertyMap<JobItem, ItemType>(x => x.MyItemType));

				    // Saving a JobItem carries through to its attribute values, and so does a save
				    // that cascades down from its JobLocation or Job.
				    e.Map(new ListPropertyMap<JobItem, JobItemAttributeValue>(x => x.AttributeValues)
				        .CascadeDeletes(true)
				        .CascadeSaves(true)
				        .Lazy(false)
				        .ParentIdColumn("JobItem_Id"));
				});
				
				d.Entity<JobItemAttributeValue>(delegate (IEntityMappable<JobItemAttributeValue> e)
				{
				    e.Table("JobItemAttributeValues");

				    e.Map(new IdPropertyMap<JobItemAttributeValue, int>(x => x.JobItemAttributeValueId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<JobItemAttributeValue, int>(x => x.MivoZaAttributeValueId));

				    e.Map(new ValuePropertyMap<JobItemAttributeValue, string>(x => x.Value));

				    e.Map(new ValuePropertyMap<JobItemAttributeValue, string>(x => x.ContentType));

				    e.Map(new BelongsToPropertyMap<JobItemAttributeValue, AttributeDefinition>(x => x.MyAttributeDefinition));
				});
				
				// Child of Job through Job_Id, and parent of three child lists of its own.
				d.Entity<JobLocation>(delegate (IEntityMappable<JobLocation> e)
				{
				    e.Table("JobLocations");

				    e.Map(new IdPropertyMap<JobLocation, int>(x => x.JobLocationId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<JobLocation, int>(x => x.MivoZaJobID));

				    e.Map(new ValuePropertyMap<JobLocation, string>(x => x.name));

				    e.Map(new ValuePropertyMap<JobLocation, string>(x => x.address1));

				    e.Map(new ValuePropertyMap<JobLocation, string>(x => x.address2));

				    e.Map(new ValuePropertyMap<JobLocation, string>(x => x.suburb));

				    e.Map(new ValuePropertyMap<JobLocation, string>(x => x.postcode));

				    e.Map(new ValuePropertyMap<JobLocation, string>(x => x.state));

				    e.Map(new ValuePropertyMap<JobLocation, string>(x => x.country));

				    // This is separate from Job.MyTaskType; nothing in the mapping keeps a
				    // location's TaskType equal to its job's.
				    e.Map(new BelongsToPropertyMap<JobLocation, TaskType>(x => x.MyTaskType));

				    e.Map(new ValuePropertyMap<JobLocation, string>(x => x.status));

				    e.Map(new ValuePropertyMap<JobLocation, string>(x => x.latitude));

				    e.Map(new ValuePropertyMap<JobLocation, string>(x => x.longitude));

				    // latitude, longitude and ordinal are stored as strings. Any ordering on
				    // ordinal compares text, so "10" sorts before "2".
				    e.Map(new ValuePropertyMap<JobLocation, string>(x => x.ordinal));

				    e.Map(new ValuePropertyMap<JobLocation, string>(x => x.ContactName));

				    e.Map(new ValuePropertyMap<JobLocation, string>(x => x.ContactNumber));

				    // ArriveTime and DepartTime are non-nullable, like the Job dates, so an
				    // unvisited location still holds a DateTime value.
				    e.Map(new ValuePropertyMap<JobLocation, DateTime>(x => x.ArriveTime));

				    e.Map(new ValuePropertyMap<JobLocation, DateTime>(x => x.DepartTime));

				    e.Map(new ValuePropertyMap<JobLocation, string>(x => x.ReasonCodeGUID));

				    e.Map(new ValuePropertyMap<JobLocation, string>(x => x.Comment));

				    e.Map(new ValuePropertyMap<JobLocation, DateTime>(x => x.DueDate));

				    // Three lists share the column name JobLocation_Id, each in its own child
				    // table: JobItems, JobLocationAttributeValues and PODS. Deleting a JobLocation
				    // therefore removes its items and their attribute values, and its PODs and
				    // their attribute values.
				    e.Map(new ListPropertyMap<JobLocation, JobItem>(x => x.Items)
				        .CascadeDeletes(true)
				        .CascadeSaves(true)
				        .Lazy(false)
				        .ParentIdColumn("JobLocation_Id"));

				    e.Map(new ListPropertyMap<JobLocation, JobLocationAttributeValue>(x => x.AttributeValues)
				        .CascadeDeletes(true)
				        .CascadeSaves(true)
				        .Lazy(false)
				        .ParentIdColumn("JobLocation_Id"));

				    e.Map(new ListPropertyMap<JobLocation, POD>(x => x.Pods)
				        .CascadeDeletes(true)
				        .CascadeSaves(true)
				        .Lazy(false)
				        .ParentIdColumn("JobLocation_Id"));
				});

				d.Entity<JobLocationAttributeValue>(delegate (IEntityMappable<JobLocationAttributeValue> e)
				{
				    e.Table("JobLocationAttributeValues");

				    e.Map(new IdPropertyMap<JobLocationAttributeValue, int>(x => x.JobLocationAttributeValueId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<JobLocationAttributeValue, int>(x => x.MivoZaAttributeValueId));

				    e.Map(new ValuePropertyMap<JobLocationAttributeValue, string>(x => x.Value));

				    e.Map(new ValuePropertyMap<JobLocationAttributeValue, string>(x => x.ContentType));

				    e.Map(new BelongsToPropertyMap<JobLocationAttributeValue, AttributeDefinition>(x => x.MyAttributeDefinition));
				});
				
				// Stands alone, with no references and no lists.
				d.Entity<Message>(delegate (IEntityMappable<Message> e)
				{
				    e.Table("Messages");

				    e.Map(new IdPropertyMap<Message, int>(x => x.MessageId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<Message, string>(x => x.MessageBody));

				    e.Map(new ValuePropertyMap<Message, string>(x => x.Subject));

				    e.Map(new ValuePropertyMap<Message, string>(x => x.MessageGUID));

				    e.Map(new ValuePropertyMap<Message, bool>(x => x.RespondedTo));

				   	e.Map(new ValuePropertyMap<Message, DateTime>(x => x.Created));
				});
				
				// Every reading, from latitude through heading, is stored as a string and only
				// eventTime is typed, so any numeric use has to parse the values first.
				d.Entity<MobileWebPosition>(delegate (IEntityMappable<MobileWebPosition> e)
				{
				    e.Table("MobileWebPositions");

				    e.Map(new IdPropertyMap<MobileWebPosition, int>(x => x.MobileWebPositionId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<MobileWebPosition, string>(x => x.latitude));

				    e.Map(new ValuePropertyMap<MobileWebPosition, string>(x => x.longitude));

				    e.Map(new ValuePropertyMap<MobileWebPosition, string>(x => x.speed));

				    e.Map(new ValuePropertyMap<MobileWebPosition, string>(x => x.accuracy));

				    e.Map(new ValuePropertyMap<MobileWebPosition, string>(x => x.heading));

				    e.Map(new ValuePropertyMap<MobileWebPosition, DateTime>(x => x.eventTime));
				});
				
				// The table is named PODS. Base64Image keeps the whole image as text in the row,
				// and because JobLocation.Pods is eager, every Job load reads these images too.
				d.Entity<POD>(delegate (IEntityMappable<POD> e)
				{
				    e.Table("PODS");

				    e.Map(new IdPropertyMap<POD, int>(x => x.PodId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<POD, string>(x => x.PodName));

				    e.Map(new ValuePropertyMap<POD, int>(x => x.MivoZaPodID));

				    e.Map(new ValuePropertyMap<POD, string>(x => x.Guid));

				    e.Map(new ValuePropertyMap<POD, string>(x => x.ImageType));

				    e.Map(new ValuePropertyMap<POD, DateTime>(x => x.CreatedOn));

				    e.Map(new ValuePropertyMap<POD, DateTime>(x => x.LastModifiedOn));

				    e.Map(new ValuePropertyMap<POD, string>(x => x.Base64Image));

				    // A POD refers to its PodType but does not own it; the owning list is
				    // TaskType.PodTypes.
				    e.Map(new BelongsToPropertyMap<POD, PodType>(x => x.PodType));

				    e.Map(new ListPropertyMap<POD, PODAttributeValue>(x => x.AttributeValues)
				        .CascadeDeletes(true)
				        .CascadeSaves(true)
				        .Lazy(false)
				        .ParentIdColumn("Pod_Id"));
				});

				d.Entity<PODAttributeValue>(delegate (IEntityMappable<PODAttributeValue> e)
				{
				    e.Table("PodAttributeValues");

				    e.Map(new IdPropertyMap<PODAttributeValue, int>(x => x.PodAttributeValueId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<PODAttributeValue, int>(x => x.MivoZaAttributeValueId));

				    e.Map(new ValuePropertyMap<PODAttributeValue, string>(x => x.Value));

				    e.Map(new ValuePropertyMap<PODAttributeValue, string>(x => x.ContentType));

				    e.Map(new BelongsToPropertyMap<PODAttributeValue, AttributeDefinition>(x => x.MyAttributeDefinition));
				});
				
				// PodType rows carry the TaskType_Id column from TaskType.PodTypes and are also
				// the target of POD.PodType.
				d.Entity<PodType>(delegate (IEntityMappable<PodType> e)
				{
				    e.Table("PodTypes");

				    e.Map(new IdPropertyMap<PodType, int>(x => x.PodTypeId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<PodType, int>(x => x.MivoZaPodTypeID));

				    e.Map(new ValuePropertyMap<PodType, string>(x => x.Guid));

				    e.Map(new ValuePropertyMap<PodType, string>(x => x.Name));

				    e.Map(new ValuePropertyMap<PodType, string>(x => x.DisplayName));

				    e.Map(new ValuePropertyMap<PodType, string>(x => x.Description));

				    e.Map(new ValuePropertyMap<PodType, bool>(x => x.IsActive));
				});

				d.Entity<TaskType>(delegate (IEntityMappable<TaskType> e)
				{
				    e.Table("TaskTypes");

				    e.Map(new IdPropertyMap<TaskType, int>(x => x.TaskTypeId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<TaskType, int>(x => x.MivozaTaskTypeId));

				    e.Map(new ValuePropertyMap<TaskType, string>(x => x.Guid));

				    e.Map(new ValuePropertyMap<TaskType, string>(x => x.Name));

				    e.Map(new ValuePropertyMap<TaskType, string>(x => x.DisplayName));

				    e.Map(new ValuePropertyMap<TaskType, string>(x => x.Description));

				   	e.Map(new ValuePropertyMap<TaskType, bool>(x => x.IsActive));

				   	// Deleting a TaskType cascades to its PodTypes, including any PodType that a
				   	// POD still refers to through POD.PodType.
				   	e.Map(new ListPropertyMap<TaskType, PodType>(x => x.PodTypes)
				        .CascadeDeletes(true)
				        .CascadeSaves(true)
				        .Lazy(false)
				        .ParentIdColumn("TaskType_Id"));
				});
				
				// Referenced by Driver.MyVehicle. Year is stored as text, not as a number.
				d.Entity<Vehicle>(delegate (IEntityMappable<Vehicle> e)
				{
				    e.Table("Vehicles");

				    e.Map(new IdPropertyMap<Vehicle, int>(x => x.VehicleId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<Vehicle, string>(x => x.Description));

				    e.Map(new ValuePropertyMap<Vehicle, string>(x => x.Guid));

				    e.Map(new ValuePropertyMap<Vehicle, string>(x => x.Name));

				    e.Map(new ValuePropertyMap<Vehicle, string>(x => x.Make));

				    e.Map(new ValuePropertyMap<Vehicle, string>(x => x.Model));

				   	e.Map(new ValuePropertyMap<Vehicle, string>(x => x.Year));

				   	e.Map(new ValuePropertyMap<Vehicle, string>(x => x.VehicleType));

				   	e.Map(new ValuePropertyMap<Vehicle, string>(x => x.VehicleStatus));
				});

				// A general table of string pairs with no references. Nothing in this mapping
				// makes Key unique, so a repeated key is stored as a separate row.
				d.Entity<KeyValue>(delegate (IEntityMappable<KeyValue> e)
				{
				    e.Table("KeyValues");

				    e.Map(new IdPropertyMap<KeyValue, int>(x => x.KeyValueId)
				        .Access(Access.Property));

				    e.Map(new ValuePropertyMap<KeyValue, string>(x => x.Key));

				   	e.Map(new ValuePropertyMap<KeyValue, string>(x => x.Value));
				});		
			};
		}
    }
}
