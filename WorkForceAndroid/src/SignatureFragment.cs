/*
 * Captures a handwritten signature and a receiver name as proof of delivery for the application's
 * current job location. OnCreateView adds a SignaturePadView to the llSignature container and
 * wires the Enter key in the receiver field. Both that key and the submit menu item run
 * ProcessSignature, which validates the input and stores the signature as a base64 PNG in a
 * signature POD on the location. It then sends that POD to the server and pops the parent
 * TabContentFragment's back stack.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Android.Provider;
using SignaturePad;

using au.com.pelreza.mobile.taskmanagement;
using WorkForce.BusinessLayer.Managers;
using WorkForce.Android.UI;


namespace WorkForce.Android
{
	public class SignatureFragment : Fragment
	{
		public static readonly string TAG = "SignatureFragment";

        class ViewWrapper
        {
            View View;

            public ViewWrapper(View view)
            {
                this.View = view;
            }

            public TextView tvReceiver { get { return View.FindViewById<TextView>(Resource.Id.tvReceiver); } }
        }

		SignaturePadView signatureView;

		ViewWrapper V;

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			HasOptionsMenu = true;
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView (inflater, container, savedInstanceState);

			View v = inflater.Inflate (Resource.Layout.signature, container, false);

            V = new ViewWrapper(v);

            TextView txtReceiver = V.tvReceiver;
            // Only the key-down of Enter submits, and every other key reports unhandled so the
            // field keeps taking typing. When validation fails, Handled is false and the Enter key
            // falls through to the field.
            txtReceiver.KeyPress += (object sender, View.KeyEventArgs e) => {
                if (e.Event.Action == KeyEventActions.Down && e.KeyCode == Keycode.Enter)
                {
                    e.Handled = this.ProcessSignature();
                }
                else { e.Handled = false; }
            };

            // The pad is built in code and styled here: a 16sp serif bold-italic caption, an "X"
            // prompt at 32sp, a pale yellow background (RGB 255,255,200) and black strokes.
            signatureView = new SignaturePadView(base.Activity);
            signatureView.Visibility  = ViewStates.Visible;
            signatureView.SetGravity(GravityFlags.Top);
			signatureView.Caption.Text = "Sign Here";
			signatureView.Caption.SetTypeface(Typeface.Serif, TypefaceStyle.BoldItalic);
			signatureView.Caption.SetTextSize(global::Android.Util.ComplexUnitType.Sp, 16.0f);
			signatureView.SignaturePrompt.Text = "X";
			signatureView.SignaturePrompt.SetTypeface(Typeface.SansSerif, TypefaceStyle.Normal);
			signatureView.SignaturePrompt.SetTextSize(global::Android.Util.ComplexUnitType.Sp, 32.0f);
			signatureView.BackgroundColor = Color.Rgb (255, 255, 200);
			signatureView.StrokeColor = Color.Black;
            LinearLayout llSignature = v.FindViewById<LinearLayout>(Resource.Id.llSignature);
			llSignature.AddView(signatureView);

			return v;
		}

        public override void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater)
        {
			// Inflates signature_menu through the activity's MenuInflater rather than the inflater
			// parameter.
			Activity.MenuInflater.Inflate (Resource.Menu.signature_menu, menu);
			base.OnCreateOptionsMenu (menu, inflater);
		}

		public override bool OnOptionsItemSelected (IMenuItem item)
		{
            switch (item.ItemId)
            {
                case Resource.Id.menu_signature_submit:
                    // A failed validation returns false, reporting the item as not consumed.
                    return ProcessSignature();

                default:
                    break;
            }
			return base.OnOptionsItemSelected (item);
		}

        private bool ProcessSignature()
        {
            // The checks run in order: an empty pad first, then an empty receiver name. Each shows
            // a dialog whose OK button only closes it, and returns false before the location is
            // touched.
            if (this.signatureView.IsBlank)
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(base.Activity, AlertDialog.ThemeDeviceDefaultDark);
                builder.SetMessage("No signature to save.");
                builder.SetNeutralButton(global::Android.Resource.String.Ok, delegate(object o, DialogClickEventArgs args)
                {
                    return;
                });
                builder.Show();
                return false;
            }

            JobLocation currentLocation = WorkForceApplication.getApplication().CurrentLocation;
            Job currentJob = WorkForceApplication.getApplication().CurrentJob;
            string receiver = this.V.tvReceiver.Text;

            if (receiver == null || receiver.Length == 0)
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(base.Activity, AlertDialog.ThemeDeviceDefaultDark);
                builder.SetMessage("A receiver name must be entered.");
                builder.SetNeutralButton(global::Android.Resource.String.Ok, (object sender, DialogClickEventArgs args) =>
                {
                    return;
                });
                builder.Show();
                return false;
            }

            POD sigPod = this.UpdateLocationSignaturePOD(currentLocation, receiver);
            // The POD is sent keyed by the job's MivoZaJobId and the location's MivoZaJobID. The
            // parent's back stack is popped afterwards, which does nothing if only the root entry
            // remains.
            JobLocationsManager.SendPODToServer(currentJob.MivoZaJobId, currentLocation.MivoZaJobID, sigPod);

            (this.ParentFragment as TabContentFragment).PopBackStack();
            return true;
        }

        /// <summary>
        /// Reuses the signature POD that GetSignaturePod finds and overwrites its fields in place.
        /// Otherwise it creates one with a new GUID, appends it to location.Pods and saves the
        /// location. Signature is read for the image, and each read renders and compresses the pad
        /// again.
        /// </summary>
        private POD UpdateLocationSignaturePOD(JobLocation location, string name)
        {
            POD pod = WorkForce.BusinessLayer.Managers.JobLocationsManager.GetSignaturePod(location);
            if (pod == null)
            {
                pod = new POD();
                pod.PodName = name;
                pod.Base64Image = Convert.ToBase64String(Signature, 0, Signature.Length);
                pod.ImageType = "image/png";
                pod.PodType = JobLocationsManager.GetSignaturePODType(location);
                pod.Guid = System.Guid.NewGuid().ToString();
                location.Pods.Add(pod);
                JobLocationsManager.SaveJobLocation(location);
            }
            else
            {
                pod.PodName = name;
                pod.Base64Image = Convert.ToBase64String(Signature, 0, Signature.Length);
                pod.ImageType = "image/png";
                pod.PodType = JobLocationsManager.GetSignaturePODType(location);
            }

            return pod;
        }

        public byte[] Signature
        {
            get {
                // Stays null when the pad has not been created yet, which is the case before
                // OnCreateView runs.
                byte[] data = null;
                if (this.signatureView != null)
                {
                    Bitmap signature = this.signatureView.GetImage(true);
                    using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                    {
                        // PNG is lossless, so a quality argument of 0 does not lower the image
                        // quality.
                        signature.Compress(Bitmap.CompressFormat.Png, 0, stream);
                        data = stream.ToArray();
                    }
                }
                return data;
            }
            private set { }
        }
	}
}
