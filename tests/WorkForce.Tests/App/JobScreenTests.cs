/*
 * Drives the app through a scripted device that takes text commands and returns the rendered
 * screen as text, and checks that text along with the calls an in-process dispatch server
 * recorded. Each test gets its own server (started with port 0), a fresh app start on a cleared
 * database and a completed login, so every test begins on the Jobs list. Run sends commands in
 * order and keeps the last screen in the shared field screen, which Shows then searches for
 * expected fragments. Received first replays whatever the app's update queue still stores, so
 * checks on server calls do not depend on the queue's timing. Dispose empties that queue and stops
 * the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Android.App;
using AndroidDevice;
using Mivoza.Runtime.DataAccessLayer;
using Mivoza.Runtime.QueueManagement;
using WorkForce.Tests.Runtime;
using Xunit;

namespace WorkForce.Tests.App
{
	/// <summary>
	/// The driver's job screens on the Device, logged in as jsmith against the dispatch server run
	/// in-process with its shipped data (JOB-1001: pickup + signature stop, JOB-1002: one photo stop
	/// with authority to leave, JOB-1003: pickup, signature stop, signature-and-photo stop).
	/// </summary>
	[Collection(SharedStatics.Name)]
	public class JobScreenTests : Sandbox
	{
		/// <summary>
		/// xUnit builds a new instance of the class for each test, so every test has its own
		/// server; the constructor passes its Url to the app as SERVER_KEY.
		/// </summary>
		readonly WorkForceServer.Server server = WorkForceServer.Server.Start(0, null);
		readonly Device device = new Device { SettleLimit = TimeSpan.FromSeconds(20) };
		/// <summary>
		/// Holds the last screen text the device returned; Run overwrites it, and asserts that run
		/// no command read what the previous Run left here.
		/// </summary>
		string screen;

		public JobScreenTests()
		{
			// Each test is a fresh start of the app (nobody logged in) on an empty phone database.
			WorkForce.BusinessLayer.Managers.AuthenticationManager.current = null;
			// Set before device.Start so the app opens on an empty database; Dispose sets it back
			// to false.
			WorkForce.Configuration.Settings.ClearDB = true;
			// The server has to be running already, because its Url goes into the start
			// preferences.
			device.Start(new[] { new KeyValuePair<string, string>("SERVER_KEY", server.Url) });
			// A successful login ends on the Jobs list; the row numbers the tests tap index that
			// list, ordered JOB-1001, JOB-1002, JOB-1003.
			Run("type auth_login_username jsmith", "type auth_login_password pass123", "type auth_login_vehicle TRUCK01", "tap auth_login_button");
		}

		public override void Dispose()
		{
			// Offline, with the queue emptied and its processors stopped, so nothing left over
			// reaches the next test's server.
			base.Dispose();
			// Records are deleted by id before RecoverTasks, so recovery has nothing left to
			// rebuild; the server is stopped only after this queue work.
			foreach (var record in ServerUpdateQueueRepository.Find())
				ServerUpdateQueueRepository.Delete(record.ServerUpdateQueueRecordId);
			ServerUpdateQueue.RecoverTasks();
			WorkForce.Configuration.Settings.ClearDB = false;
			server.Stop();
		}

		/// <summary>
		/// Only the final screen is returned and stored, so a multi-command Run checks the state
		/// after its last command alone.
		/// </summary>
		string Run(params string[] commands)
		{
			foreach (var command in commands)
				screen = device.Run(command);
			return screen;
		}

		/// <summary>
		/// What the server received: the app's queue spaces its calls seconds apart, so the tasks
		/// still stored in it are sent now, in queue order, the way the queue replays them.
		/// </summary>
		List<string> Received()
		{
			// Each stored record holds a task's type name and its constructor arguments serialized
			// with BinaryFormatter; the task is rebuilt through Activator from those and invoked
			// at once, without the queue's delay between calls.
			foreach (var record in ServerUpdateQueueRepository.Find())
			{
				var args = (object[])new BinaryFormatter().Deserialize(new MemoryStream(record.Args));
				((ServerUpdateQueue)Activator.CreateInstance(Type.GetType(record.TypeName), args)).Invoke();
			}
			// The lock guards the call log while it is copied; the returned copy lets the asserts
			// run without holding that lock.
			lock (server.Data.Calls)
				return server.Data.Calls.ToList();
		}

		/// <summary>
		/// Every fragment must occur somewhere in the screen text; their order relative to each
		/// other is not checked.
		/// </summary>
		static void Shows(string screen, params string[] parts)
		{
			foreach (var part in parts)
				Assert.Contains(part, screen);
		}

		/// <summary>
		/// Each fragment must be a substring of at least one call; several fragments may match the
		/// same call, and the order of calls is not checked.
		/// </summary>
		static void Has(List<string> calls, params string[] parts)
		{
			foreach (var part in parts)
				Assert.Contains(calls, c => c.Contains(part));
		}

		[Fact]
		public void JobListShowsTheDriversJobsByPriorityAndRefreshDownloadsThemAgain()
		{
			Shows(screen, "== MasterActivity: Jobs", "menu: Refresh Jobs | Logout",
				"row 0: #cell_job_id_label \"Job\"  #cell_job_id \"JOB-1001\"  #cell_job_time \"10:00\"  #cell_job_pickup_container  \"Pickup\"  #cell_job_pickup_data \"Acme Depot\"  #cell_job_delivery_container  \"Delivery\"  #cell_job_delivery_data \"Acme Richmond\"  #cell_job_status_label \"Status\"  #cell_job_status \"Received: Dispatched\"",
				"row 1: #cell_job_id_label \"Job\"  #cell_job_id \"JOB-1002\"", "row 2: #cell_job_id_label \"Job\"  #cell_job_id \"JOB-1003\"");
			// Continue appears in the menu once a job has been started, as the arrival test shows;
			// right after login no job has been started.
			Assert.DoesNotContain("Continue", screen);

			// A job newly given to the driver takes the row JOB-1002 (no pickup) had, and shows its pickup.
			lock (server.Data)
				server.Data.FindJob(1004).MyAssignee = server.Data.FindJob(1001).MyAssignee;
			// After the refresh JOB-1004 (11:00, with a pickup) sits at row 1 and JOB-1003 moves
			// down to row 3, so the list now holds four jobs.
			Shows(Run("menu Refresh"), "row 1: #cell_job_id_label \"Job\"  #cell_job_id \"JOB-1004\"  #cell_job_time \"11:00\"  #cell_job_pickup_container  \"Pickup\"  #cell_job_pickup_data \"Bayside Warehouse\"",
				"row 3: #cell_job_id_label \"Job\"  #cell_job_id \"JOB-1003\"");
			var calls = Received();
			// One download comes from the login and the other from Refresh; the job reaching the
			// phone is also reported back as status Received.
			Assert.Equal(2, calls.Count(c => c.Contains("GetAssigneeJobs(")));
			Has(calls, "UpdateJobStatus(job 1001, state Dispatched, status Received");
		}

		[Fact]
		public void OneStopJobOpensItsDetailsWithTheStopWhoseMenuGivesDirectionsAndDialsTheContact()
		{
			// JOB-1002 has a single stop, so tapping its row opens the job's details with that
			// stop's actions in the menu rather than a stop list.
			Shows(Run("row 1"), "== MasterActivity: Job Details", "menu: up | Arrive | Directions | Unable",
				"#text_view_job_identifier \"JOB-1002\"", "#text_view_job_customer \"Bayside Pharmacy\"", "#text_view_job_priority \"Normal\"",
				"#text_view_job_notes \"Leave at the back door if closed.\"", "#text_view_job_total_weight_val \"8\"",
				"#text_view_location_type \"Delivery\"", "#text_view_location_name \"Bayside Pharmacy Brighton\"", "#text_view_location_contact_number \"03 9000 2003\"");

			// Tapping the contact number opens a tel: address; Directions opens a maps link built
			// from the stop's coordinates.
			Shows(Run("tap text_view_location_contact_number"), "! opened: tel:03 9000 2003");
			Shows(Run("menu Directions"), "! opened: http://maps.google.com/maps?daddr=-37.9060,144.9990");

			// Its details icon opens the stop read-only, as for a job with several stops.
			Run("back");
			// The extra word targets the details icon inside row 1 instead of the row itself.
			Shows(Run("row 1 cell_job_details_image"), "#text_view_location_name \"Bayside Pharmacy Brighton\"");
			// The menu line ending right after "up" shows the view has no actions, so the stop is
			// read-only.
			Assert.Contains("menu: up" + Environment.NewLine, screen);
		}

		[Fact]
		public void JobWithSeveralStopsListsThemUnderAHeaderAndItsDetailsIconOpensThemReadOnly()
		{
			// JOB-1001 has two stops, so its row opens a stop list with a header at row 0 and the
			// stops at rows 1 and 2.
			Shows(Run("row 0"), "== MasterActivity: Job# JOB-1001", "row 0: \"2 Delivery Location(s)\"",
				"row 1: #location_name \"Acme Depot\"", "row 2: #location_name \"Acme Richmond\"");
			// In a stop list, tapping a stop opens a popup of its actions rather than a new
			// screen.
			Shows(Run("row 2"), "popup: Arrive @ Delivery Acme Richmond | Directions | Unable | Cancel");
			Shows(Run("press Directions"), "! opened: http://maps.google.com/maps?daddr=-37.8250,144.9980");

			Run("back");
			// The details icon shows the job's totals together with its stops.
			Shows(Run("row 0 cell_job_details_image"), "#text_view_job_identifier \"JOB-1001\"", "#text_view_job_total_weight_val \"120.5\"", "row 2: #location_name \"Acme Richmond\"");
			Assert.Contains("menu: up" + Environment.NewLine, screen);
			Shows(Run("row 2"), "== MasterActivity: Acme Richmond", "#text_view_location_contact_name \"Store manager\"");
			// A stop opened from the read-only details shows its contact but offers no Arrive.
			Assert.DoesNotContain("Arrive", screen);
		}

		[Fact]
		public void ArrivingStartsTheJobSendsItsStatusesAndTheNextTaskMenuContinuesIt()
		{
			// Opens JOB-1001 and the popup of its second stop, Acme Richmond.
			Run("row 0", "row 2");
			Shows(Run("press Arrive"), "== MasterActivity: Arrived @ Acme Richmond", "menu: up | Depart",
				"row 0: #job_item_checkbox [ ] \"\"  #job_item_description \"Pallet of paint tins\"", "row 1: #job_item_checkbox [ ] \"\"  #job_item_description \"Carton of brushes\"");

			Run("back");
			// Going back to the list shows the job as Started: In Progress, and the menu now
			// offers Continue.
			Shows(Run("menu up"), "menu: Refresh Jobs | Logout | Continue", "#cell_job_status \"Started: In Progress\"");
			Shows(Run("menu Continue"), "== MasterActivity: Job# JOB-1001");
			// A stop already arrived at offers Resume where Arrive was.
			Shows(Run("row 2"), "popup: Resume @ Delivery Acme Richmond");

			// Arriving sends Accepted, then Started for the job, then Arrived Delivery for stop
			// 2002; Has confirms each call but not their order.
			Has(Received(), "UpdateJobStatus(job 1001, state Dispatched, status Accepted", "UpdateJobStatus(job 1001, state In Progress, status Started",
				"UpdateLocationStatus(stop 2002, job state In Progress, stop state In Progress, status Arrived Delivery");
		}

		[Fact]
		public void ItemsAreDeliveredOrUndoneByTapOrBarcodeAndThenTheStopCannotBeUnable()
		{
			// JOB-1002 opens straight into its details, so Arrive comes from the menu, and row 0
			// is its first item.
			Run("row 1", "menu Arrive", "row 0");
			Shows(screen, "popup: Delivered | Cancel");
			Shows(Run("press Delivered"), "dialog \"Deliver Item\": Item: Prescription satchel  Are you sure you wish to deliver this item?");
			// OK on the confirmation ticks the item; a ticked item offers Undo, which unticks it
			// after its own confirmation.
			Shows(Run("press OK"), "row 0: #job_item_checkbox [x] \"\"  #job_item_description \"Prescription satchel\"");
			Run("row 0");
			Shows(Run("press Undo"), "dialog \"Undo Item\"");
			Shows(Run("press OK"), "row 0: #job_item_checkbox [ ] \"\"");

			// An unknown barcode raises a No Match dialog that must be dismissed before the next
			// scan.
			Shows(Run("scan 12345"), "dialog \"No Match\": Could not find a matching item with barcode:  12345");
			// A matching scan ticks its item without any dialog; once the last item is ticked, the
			// stop reports that the delivery is complete.
			Run("press OK", "scan 9300000030059");
			Assert.DoesNotContain("dialog", screen);
			Shows(Run("scan 9300000030066"), "row 1: #job_item_checkbox [x] \"\"  #job_item_description \"Carton of bandages\"",
				"dialog \"Location Completed\": You have completed the delivery.");

			// A stop with delivered items cannot be reported undeliverable.
			Run("press OK", "back");
			Shows(Run("menu Unable"), "dialog: You cannot unable to deliver as you have delivered items.");
		}

		/// <summary>
		/// Departing one stop used to complete the whole job, dropping its other stops; and a
		/// stop that takes no signature (the pickup) could not be departed at all.
		/// </summary>
		[Fact]
		public void DepartingASignatureStopSendsThePodItemsAndStatusesAndTheLastStopCompletesTheJob()
		{
			Run("row 0", "row 2", "press Arrive", "row 0", "press Delivered", "press OK");
			// This stop asks for a signature only, so neither the photo button nor the
			// authority-to-leave box is shown.
			Shows(Run("menu Depart"), "== MasterActivity: Depart Acme Richmond", "menu: up | Save", "#btnSignature [button] \"Signature\"");
			Assert.DoesNotContain("btnPhoto", screen);
			Assert.DoesNotContain("checkBoxDeliveryATL", screen);
			Shows(Run("menu Save"), "dialog: A signature is required before you may depart this location.");

			// The signature screen takes the receiver's name and a stroke given as a list of
			// points.
			Run("press OK", "tap btnSignature", "type tvReceiver Ann Lee", "sign 10,10 50,40 90,10");
			Shows(Run("menu Submit"), "== MasterActivity: Depart Acme Richmond");
			// JOB-1001 stays in the list after this departure because its pickup stop is still
			// open.
			Shows(Run("menu Save"), "== MasterActivity: Jobs", "row 0: #cell_job_id_label \"Job\"  #cell_job_id \"JOB-1001\"");

			// Row 1 is the pickup stop, Acme Depot, which takes no signature, so Save departs from
			// it straight away.
			Run("row 0", "row 1", "press Arrive");
			Shows(Run("menu Depart"), "== MasterActivity: Depart Acme Depot");
			// Departing the job's last open stop completes JOB-1001 and removes it, so JOB-1002
			// moves up to row 0.
			Shows(Run("menu Save"), "== MasterActivity: Jobs", "row 0: #cell_job_id_label \"Job\"  #cell_job_id \"JOB-1002\"");
			Assert.DoesNotContain("JOB-1001", screen);

			// The paint tins, delivered by tap, report 1/1, and the untouched brushes report 0/2.
			Has(Received(), "AddPOD(2002, Signature POD \"Ann Lee\" image/png", "UpdateItems(2002, [item 3003 Pallet of paint tins 1/1; item 3004 Carton of brushes 0/2])",
				"UpdateLocationStatus(stop 2002, job state In Progress, stop state Job Route to Next Customer, status Departed Delivery",
				"UpdateJobStatus(job 1001, state Job Route to Next Customer, status Completed");
		}

		[Fact]
		public void DepartingAPhotoStopTakesThePictureAndLeavesOnAuthority()
		{
			Run("row 1", "menu Arrive");
			// JOB-1002's stop asks for a photo and offers authority to leave instead of a
			// signature.
			Shows(Run("menu Depart"), "#btnPhoto [button] \"Photo\"", "#checkBoxDeliveryATL [ ] \"Authority to leave\"");
			Assert.DoesNotContain("btnSignature", screen);

			Run("tap checkBoxDeliveryATL");
			// A ticked authority-to-leave box does not stand in for the photo.
			Shows(Run("menu Save"), "dialog: A photo is required before you may depart this location.");
			Run("press OK");
			Shows(Run("tap btnPhoto"), "! camera: picture taken to ", "Location_");
			// The box is ticked when Save is pressed, so DELIVERY_ATL goes to the server as true.
			Shows(Run("tap checkBoxDeliveryATL"), "#checkBoxDeliveryATL [x]");
			Shows(Run("menu Save"), "== MasterActivity: Jobs");
			Assert.DoesNotContain("JOB-1002", screen);

			// Neither item was delivered, yet the job still completes once its only stop is
			// departed.
			Has(Received(), "AddPOD(2003, Photo POD \"Photo taken by ", "UpdateJobLocationAttributeValue(stop 2003, DELIVERY_ATL=true)",
				"UpdateItems(2003, [item 3005 Prescription satchel 0/1; item 3006 Carton of bandages 0/3])", "UpdateJobStatus(job 1002, state Job Route to Next Customer, status Completed");
		}

		[Fact]
		public void AStopWantingSignatureAndPhotoOffersBothAndAPhotoAloneWithoutAuthorityIsRefused()
		{
			// Opens JOB-1003 and its third stop, Acme Fitzroy, which asks for both a signature and
			// a photo.
			Run("row 2", "row 3", "press Arrive");
			Shows(Run("menu Depart"), "== MasterActivity: Depart Acme Fitzroy", "#btnSignature [button]", "#btnPhoto [button]");
			Assert.DoesNotContain("checkBoxDeliveryATL", screen);
			Run("tap btnPhoto");
			// A photo alone does not satisfy a stop that also wants a signature.
			Shows(Run("menu Save"), "dialog: A signature is required before you may depart this location.");

			Run("press OK", "tap btnSignature");
			// Submit checks for a stroke first and the receiver name second; each refusal needs OK
			// before the next step.
			Shows(Run("menu Submit"), "dialog: No signature to save.");
			Run("press OK", "sign 5,5 60,60");
			Shows(Run("menu Submit"), "dialog: A receiver name must be entered.");
			Run("press OK", "type tvReceiver Bob", "menu Submit");
			Shows(Run("menu Save"), "== MasterActivity: Jobs");

			// Both PODs, the photo and the signature, are sent for the same stop, 2006.
			Has(Received(), "AddPOD(2006, Photo POD", "AddPOD(2006, Signature POD \"Bob\"", "status Departed Delivery");
		}

		[Fact]
		public void UnableToDeliverSendsTheReasonAndRemovesOnlyThatJob()
		{
			Run("row 1");
			// The asterisk marks the reason selected by default, the first one.
			Shows(Run("menu Unable"), "== MasterActivity: Unable to Deliver @ Bayside Pharmacy Brighton",
				"#spinnerReasons [spinner] *Customer not home | Address not found | Delivery refused | Goods damaged");
			// Row 2 of the spinner selects "Delivery refused".
			Run("row 2 spinnerReasons", "type editTextComments Shop shut at 5pm");
			Shows(Run("menu Done"), "== MasterActivity: Jobs", "#cell_job_id \"JOB-1001\"", "#cell_job_id \"JOB-1003\"");
			Assert.DoesNotContain("JOB-1002", screen);

			// The stop is sent with job state Completed, followed by the reason's code and label
			// and the typed comment.
			Has(Received(), "UpdateLocationStatus(stop 2003, job state Completed", "UnableToCompleteLocationWithReason(job 1002, stop 2003, reason C-UTD-3 (Delivery refused), \"Shop shut at 5pm\")");

			// The other jobs keep their shared rows: a barcode still matches on JOB-1003.
			Run("row 1", "row 2", "press Arrive");
			Shows(Run("scan 9300000030080"), "#job_item_checkbox [x] \"\"  #job_item_description \"Carton of screws\"");
		}

		/// <summary>The app's unable call takes a null reason code; it threw after saving the job, and sent nothing.</summary>
		[Fact]
		public void UnableToDeliverWithoutAReasonCodeStillSendsTheEvent()
		{
			Run("row 1", "menu Unable");
			// The app's method is called on the UI thread with a null reason code, which the
			// screen's spinner cannot produce; the event is still sent, carrying a blank code.
			Phone.RunOnUi(() => WorkForce.Android.WorkForceApplication.getApplication().UnableToDeliverCurrentDelivery(null, "Shop shut"));
			Has(Received(), "UnableToCompleteLocationWithReason(job 1002, stop 2003, reason  (?), \"Shop shut\")");
		}
	}
}
