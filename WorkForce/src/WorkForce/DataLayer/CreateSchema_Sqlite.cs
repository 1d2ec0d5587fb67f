using System;
using Catnap.Migration;

namespace WorkForce.DataLayer
{
	/// <summary>
	/// The schema lives entirely in the base-constructor arguments; the class adds no members of
	/// its own.
	/// </summary>
	public class CreateSchema_Sqlite : BaseMigration
	{
		public CreateSchema_Sqlite() : base(
		                                    #region TABLES
			//==========================ASSIGNEE================================
			"CREATE TABLE Assignees " +
			"(" +
			"AssigneeId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"AssingeeGuid VARCHAR, " +
			"AssingeeTypeGuid VARCHAR, " +
			"AssigneeName VARCHAR, " +
			"AssigneeDescription VARCHAR," +
			"MyDriverId INTEGER" +
			")",
			//==========================ATTRIBUTEDEFINITION=======================
			"CREATE TABLE AttributeDefinitions " +
			"(AttributeDefinitionId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"Guid VARCHAR, " +
			"AttrName VARCHAR, " +
			"Ordinal INTEGER, " +
			"Description VARCHAR, " +
			"DisplayLabel VARCHAR, " +
			"DisplayFormat VARCHAR,\n\t\t\t" +
			"InputRegex VARCHAR, " +
			"CodeTableGuid VARCHAR, " +
			"Validation VARCHAR, " +
			"IsActive INTEGER, " +
			"IsEditable INTEGER, " +
			"IsMandatory INTEGER, " +
			"DataTypeGuid VARCHAR, " +
			"DataTypeName VARCHAR)",
			//==========================ATTRIBUTEVALUE==========================
			"CREATE TABLE AttributeValues " +
			"(AttributeValueId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"MivoZaAttributeValueId INTEGER, " +
			"AttributeDefinitionId INTEGER NOT NULL, " +
			"Value VARCHAR, " +
			"ContentType VARCHAR" +
			")",
			//==========================AUTHENTICATION================================
			"CREATE TABLE Authentications " +
			"(AuthenticationId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"DriverGUID VARCHAR, " +
			"Username VARCHAR, " +
			"Password VARCHAR, " +
			"IsActive INTEGER, " +
			"IsAuthenticated INTEGER,\n\t\t\t" +
			"LastTimeUsed INTEGER, " +
			"VehicleName VARCHAR, " +
			"Error VARCHAR)",
			//==========================CODES====================================
			"CREATE TABLE Codes " +
			"(CodeId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"Value VARCHAR, " +
			"Guid VARCHAR, " +
			"Tag VARCHAR,  " +
			"CodeTables_id INTEGER NOT NULL, " +
			"FOREIGN KEY(CodeTables_id) REFERENCES CodeTables(CodeTablesId)" +
			")",
			//==========================CODETABLES====================================
			"CREATE TABLE CodeTables " +
			"(CodeTablesId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"Guid VARCHAR," +
			"Name VARCHAR" +
			")",
			//==========================CUSTOMERS====================================
			"CREATE TABLE Customers " +
			"(CustomerId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"Guid VARCHAR, " +
			"Name VARCHAR, " +
			"Description VARCHAR" +
			")",
			//=========================CUSTOMER ATTRIBUTE VALUES===================
			"CREATE TABLE CustomerAttributeValues " +
			"(CustomerAttributeValueId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"MivoZaAttributeValueId INTEGER, " +
			"MyAttributeDefinitionId INTEGER NOT NULL, " +
			"Value VARCHAR, " +
			"ContentType VARCHAR , " +
			"Customer_Id INTEGER NOT NULL, " +
			"FOREIGN KEY(Customer_Id) REFERENCES Customers(CustomerId)" +
			")",
			//==========================DEVICES====================================
			"CREATE TABLE Devices" +
			"(" +
			"\tDeviceId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"Description VARCHAR, " +
			"MivozaDeviceId VARCHAR,  " +
			"Guid VARCHAR, " +
			"TimeZone VARCHAR, " +
			"DeviceType VARCHAR, " +
			"DeviceStatus VARCHAR" +
			")",
			//==========================DRIVERS====================================
			"CREATE TABLE Drivers" +
			"(" +
			"\tDriverId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"DriverGUID VARCHAR, " +
			"BusUnitGuid VARCHAR, " +
			"Fname VARCHAR, " +
			"Lname VARCHAR, " +
			"DisplayName VARCHAR, " +
			"EmailAddress VARCHAR, " +
			"MobileNumber VARCHAR,\n\t\t\t" +
			"Username VARCHAR, " +
			"Password VARCHAR, " +
			"MyDeviceId INTEGER NOT NULL, " +
			"MyVehicleId INTEGER NOT NULL" +
			")",
			//==========================ITEMTYPES====================================
			"CREATE TABLE ItemTypes" +
			"( " +
			"ItemTypeId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"MivozaItemTypeId INTEGER, " +
			"Name VARCHAR, " +
			"Guid VARCHAR, " +
			"DisplayName VARCHAR, " +
			"Description VARCHAR, " +
			"IsActive" +
			")",
			//==========================ITEMTYPEATTRIBUTEDEFINITIONS====================================
			"CREATE TABLE ItemTypeAttributeDefinitions " +
			"(ItemTypeAttributeDefinitionId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"Guid VARCHAR, " +
			"AttrName VARCHAR, " +
			"Ordinal INTEGER, " +
			"Description VARCHAR, " +
			"DisplayLabel VARCHAR, " +
			"DisplayFormat VARCHAR,\n            " +
			"InputRegex VARCHAR, " +
			"CodeTableGuid VARCHAR, " +
			"Validation VARCHAR, " +
			"IsActive INTEGER, " +
			"IsEditable INTEGER, " +
			"IsMandatory INTEGER, " +
			"DataTypeGuid VARCHAR, " +
			"DataTypeName VARCHAR, " +
			"ItemType_Id INTEGER NOT NULL, " +
			"FOREIGN KEY(ItemType_Id) REFERENCES ItemTypes(ItemTypeId)" +
			")",
			//==========================JOBS====================================
			"CREATE TABLE Jobs " +
			"(JobId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"MivoZaJobId INTEGER, " +
			"Identifier VARCHAR, " +
			"Status VARCHAR, " +
			"TaskState VARCHAR, " +
			"DueDate INTEGER, " +
			"ActualStartDate INTEGER, " +
			"ActualCompleteDate INTEGER,\n\t\t\t" +
			"PriorityDisplayColour VARCHAR, " +
			"Notes VARCHAR, " +
			"TaskType VARCHAR, " +
			"PaymentType VARCHAR, " +
			"Priority VARCHAR, " +
			"PriorityOrder INTEGER, " +
			"MyAssigneeId  INTEGER NOT NULL, " +
			"MyCustomerId  INTEGER NOT NULL, " +
			"MyTaskTypeId  INTEGER NOT NULL" +
			")",
			//==========================JOBATTRIBUTEVALUES====================================
			"CREATE TABLE JobAttributeValues " +
			"(JobAttributeValueId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"MivoZaAttributeValueId INTEGER, " +
			"MyAttributeDefinitionId INTEGER NOT NULL, " +
			"Value VARCHAR, " +
			"ContentType VARCHAR, " +
			"Job_Id INTEGER NOT NULL, " +
			"FOREIGN KEY(Job_Id) REFERENCES Jobs(JobId)" +
			")",
			//==========================JOBITEMS====================================
			"CREATE TABLE JobItems " +
			"(JobItemId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"MivozaItemId INTEGER, " +
			"Guid VARCHAR, " +
			"CorrelationGuid VARCHAR, " +
			"PlannedQuantity INTEGER, " +
			"ActualQuantity INTEGER, " +
			"Description VARCHAR, " +
			"ReasonCodeGUID VARCHAR, " +
			"MyItemTypeId INTEGER NOT NULL, \n\t\t\t" +
			"JobLocation_Id INTEGER NOT NULL, " +
			"FOREIGN KEY(JobLocation_Id) REFERENCES JobLocations(JobLocationId)" +
			")",
			//==========================JOBITEMATTRIBUTEVALUES====================================
			"CREATE TABLE JobItemAttributeValues " +
			"(JobItemAttributeValueId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"MivoZaAttributeValueId INTEGER, " +
			"MyAttributeDefinitionId INTEGER NOT NULL, " +
			"Value VARCHAR, " +
			"ContentType VARCHAR, " +
			"JobItem_Id INTEGER NOT NULL, " +
			"FOREIGN KEY(JobItem_Id) REFERENCES JobItems(JobItemId)" +
			")",
			//==========================JOBLOCATIONS====================================
			"CREATE TABLE JobLocations " +
			"(JobLocationId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"MivoZaJobID INTEGER, " +
			"name VARCHAR, " +
			"address1 VARCHAR, " +
			"address2 VARCHAR, " +
			"suburb VARCHAR, " +
			"postcode VARCHAR, " +
			"state VARCHAR,\n\t\t\t" +
			"country VARCHAR, " +
			"type VARCHAR, " +
			"status VARCHAR ," +
			"ordinal VARCHAR, " +
			"latitude VARCHAR, " +
			"longitude VARCHAR, " +
			"ContactName VARCHAR, " +
			"ContactNumber VARCHAR,\n\t\t\t" +
			"ArriveTime INTEGER, " +
			"DepartTime INTEGER, " +
			"ReasonCodeGUID VARCHAR, " +
			"Comment VARCHAR, " +
			"DueDate INTEGER, " +
			"MyTaskTypeId  INTEGER NOT NULL, " +
			"Job_id INTEGER NOT NULL, " +
			"FOREIGN KEY(Job_id) REFERENCES Jobs(JobId)" +
			")",
			//==========================JOBLOCATIONATTRIBUTEVALUES====================================
			"CREATE TABLE JobLocationAttributeValues " +
			"(JobLocationAttributeValueId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"MivoZaAttributeValueId INTEGER, " +
			"MyAttributeDefinitionId INTEGER NOT NULL, " +
			"Value VARCHAR, " +
			"ContentType VARCHAR, " +
			"JobLocation_Id INTEGER NOT NULL, " +
			"FOREIGN KEY(JobLocation_Id) REFERENCES JobLocations(JobLocationId)" +
			")",
			//==========================MESSAGES====================================
			"CREATE TABLE Messages " +
			"(MessageId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"Subject VARCHAR, " +
			"MessageBody VARCHAR, " +
			"MessageGUID VARCHAR, " +
			"Created INTEGER, " +
			"RespondedTo INTEGER)",
			//==========================MOBILEWEBPOSITIONS====================================
			"CREATE TABLE MobileWebPositions " +
			"(MobileWebPositionId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"latitude VARCHAR, " +
			"longitude VARCHAR, " +
			"speed VARCHAR, " +
			"accuracy VARCHAR, " +
			"heading VARCHAR, " +
			"eventTime INTEGER)",
			//==========================PODS====================================
			"CREATE TABLE PODS " +
			"( PodId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"MivoZaPodID INTEGER, " +
			"Guid VARCHAR, " +
			"Base64Image VARCHAR, " +
			"ImageType VARCHAR, " +
			"PodName VARCHAR, " +
			"PodTypeId INTEGER NOT NULL, " +
			"CreatedOn INTEGER, " +
			"LastModifiedOn INTEGER, " +
			"JobLocation_Id INTEGER NOT NULL, " +
			"FOREIGN KEY(JobLocation_Id) REFERENCES JobLocations(JobLocationId)" +
			")",
			//==========================PODTYPES====================================
			"CREATE TABLE PodTypes" +
			" (PodTypeId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"MivoZaPodTypeID INTEGER, " +
			"Guid VARCHAR, " +
			"Name VARCHAR, " +
			"DisplayName VARCHAR, " +
			"Description VARCHAR, " +
			"IsActive INTEGER, " +
			"TaskType_Id INTEGER NOT NULL, " +
			"FOREIGN KEY(TaskType_Id) REFERENCES TaskTypes(TaskTypeId)" +
			")",
			//==========================PODATTRIBUTEVALUES====================================
			"CREATE TABLE PodAttributeValues " +
			"(PodAttributeValueId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"MivoZaAttributeValueId INTEGER, " +
			"MyAttributeDefinitionId INTEGER NOT NULL, " +
			"Value VARCHAR, " +
			"ContentType VARCHAR, " +
			"Pod_Id INTEGER NOT NULL, " +
			"FOREIGN KEY(Pod_Id) REFERENCES PODS(PodId)" +
			")",
			//==========================TASKTYPES====================================
			"CREATE TABLE TaskTypes" +
			" (TaskTypeId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"MivozaTaskTypeId INTEGER, " +
			"Guid VARCHAR, " +
			"Name VARCHAR, " +
			"DisplayName VARCHAR, " +
			"Description VARCHAR, " +
			"IsActive INTEGER" +
			")",
			//==========================VEHICLES====================================
			"CREATE TABLE Vehicles" +
			" (VehicleId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
			"Name VARCHAR, " +
			"Guid VARCHAR, " +
			"Description VARCHAR, " +
			"Make VARCHAR, " +
			"Model VARCHAR, " +
			"Year VARCHAR, " +
			"VehicleType VARCHAR, " +
			"VehicleStatus VARCHAR" +
			")",
			//==========================KEYVALUES====================================
			"CREATE TABLE KeyValues (KeyValueId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, [Key] VARCHAR(50) NOT NULL,[Value] VARCHAR(1000) NULL);"
			
			#endregion EndTables
		)
		{
		}
	}
}
