/*
 * Round-trips the smaller repositories through the sandbox database. It covers messages by id and
 * GUID, code tables that are replaced when added again, and authentications found by username and
 * by flag. It also covers customers and drivers with the objects attached to them, and item types
 * kept once per MivozaItemTypeId. Each test saves rows, reads them back through the query a
 * manager would use, and most then delete a row and check it is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.codetablemanagement;
using au.com.pelreza.mobile.devicemanagement;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.messagemanagement;
using au.com.pelreza.mobile.securitymanagement;
using au.com.pelreza.mobile.taskmanagement;
using au.com.pelreza.mobile.vehiclemanagement;
using WorkForce.DataAccessLayer;
using WorkForce.Tests.Runtime;
using Xunit;

namespace WorkForce.Tests.Data
{
	[Collection(SharedStatics.Name)]
	public class RepositoryTests : DataSandbox
	{
		[Fact]
		public void MessagesAreSavedFoundByGuidAndDeleted()
		{
			var sent = new DateTime(2026, 3, 1, 8, 30, 0);
			MessageRepository.Save(new Message("Load", "Pick up at 9", "m-1") { Created = sent, RespondedTo = true });
			// The second message is the single row Find must still return after the first is
			// deleted.
			MessageRepository.Save(new Message("Other", "text", "m-2"));

			var message = MessageRepository.GetMessageByGUID("m-1");
			Assert.Equal("Pick up at 9", message.MessageBody);
			Assert.Equal(sent, message.Created);
			Assert.True(message.RespondedTo);
			Assert.Equal("Load", MessageRepository.GetMessage(message.MessageId).Subject);

			MessageRepository.Delete(message.MessageId);
			Assert.Null(MessageRepository.GetMessageByGUID("m-1"));
			Assert.Single(MessageRepository.Find());
		}

		[Fact]
		public void CodeTablesAreReplacedWithTheirCodesWhenAddedAgain()
		{
			// Builds a table named "Reasons" from the given values, and both calls use that name,
			// so the second call has to replace the first.
			Func<string[], CodeTables> table = values => new CodeTables { Name = "Reasons", Codes = values.Select(v => new Code { Value = v }).ToList() };
			Assert.True(CodeTableRepository.AddCodeTables(new[] { table(new[] { "Closed", "Refused" }) }));
			Assert.True(CodeTableRepository.AddCodeTables(new[] { table(new[] { "Damaged" }) }));

			// Only the second call's code remains, and the first call's codes can no longer be
			// found by name either.
			Assert.Equal(new[] { "Damaged" }, CodeTableRepository.getCodes("Reasons").Select(c => c.Value));
			Assert.Equal("Damaged", CodeTableRepository.GetCodeByName("Damaged").Value);
			Assert.Null(CodeTableRepository.GetCodeByName("Closed"));
			Assert.Null(CodeTableRepository.GetCodeTable("Missing"));
		}

		[Fact]
		public void AuthenticationsAreFoundByUsernameAndFlagsAndDeleted()
		{
			AuthenticationRepository.Save(new Authentication { Username = "kim", Password = "pw", IsActive = true, LastTimeUsed = new DateTime(2026, 1, 1) });
			// kim is active but not authenticated and lee the reverse, so each flag query returns
			// exactly one user.
			AuthenticationRepository.Save(new Authentication { Username = "lee", Password = "pw", IsAuthenticated = true });

			var kim = AuthenticationRepository.FindByUsername("kim").Single();
			Assert.Equal(new DateTime(2026, 1, 1), kim.LastTimeUsed);
			Assert.Equal(new[] { "kim" }, AuthenticationRepository.FindActive().Select(a => a.Username));
			Assert.Equal(new[] { "lee" }, AuthenticationRepository.FindAuthenticated().Select(a => a.Username));

			AuthenticationRepository.Delete(kim);
			Assert.Empty(AuthenticationRepository.FindByUsername("kim"));
		}

		[Fact]
		public void CustomersAndDriversAreFoundAsTheirManagersAskAndDeleted()
		{
			var customer = new Customer { Name = "Acme" };
			customer.AttributeValues.Add(new CustomerAttributeValue { Value = "vip", MyAttributeDefinition = new AttributeDefinition { Guid = "tier" } });
			CustomerRepository.Save(customer);
			var driver = new Driver { Username = "kim", DriverGUID = "d-1", MyDevice = new Device { Guid = "phone" }, MyVehicle = new Vehicle { Name = "van" } };
			DriverRepository.Save(driver);

			// The customer's save gave this value its id, which is then used to find the customer
			// again.
			var value = customer.AttributeValues[0];
			value.Value = "gold";
			// The value saved on its own must show on the customer loaded afterwards.
			CustomerAttributeRepository.Save(value);
			var found = CustomerRepository.GetCustomerForCustomerValueAttributeId(value.CustomerAttributeValueId);
			Assert.Equal("gold", found.AttributeValues.Single().Value);
			// GetCustomerByUserName matches on the customer's Name and brings back its values with
			// their definitions.
			Assert.Equal("tier", CustomerRepository.GetCustomerByUserName("Acme").AttributeValues[0].MyAttributeDefinition.Guid);
			// Drivers load with their vehicle and device, by GUID and by username.
			Assert.Equal("van", DriverRepository.GetDriverByGuid("d-1").MyVehicle.Name);
			Assert.Equal("phone", DriverRepository.GetDriverByName("kim").MyDevice.Guid);

			CustomerRepository.Delete(found);
			DriverRepository.Delete(driver.DriverId);
			Assert.Null(CustomerRepository.GetCustomerByUserName("Acme"));
			Assert.Empty(DriverRepository.Find());
		}

		[Fact]
		public void ItemTypesAreStoredOncePerMivozaIdAndTakeNewDefinitions()
		{
			// Both saves use MivozaItemTypeId 9, so the second save, passed false, must update the
			// stored type to definitions a and b rather than add a second row.
			Func<string[], ItemType> type = guids => new ItemType { MivozaItemTypeId = 9, Name = "Box", AttributeDefinitions = guids.Select(g => new ItemTypeAttributeDefinition { Guid = g }).ToList() };
			JobItemRepository.Save(new List<ItemType> { type(new[] { "a" }) });
			JobItemRepository.Save(type(new[] { "a", "b" }), false);

			var stored = JobItemRepository.GetItemTypes().Single();
			Assert.Equal(new[] { "a", "b" }, stored.AttributeDefinitions.Select(d => d.Guid));
		}
	}
}
