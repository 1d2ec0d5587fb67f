/*
 * Takes a photo of the current job location with a camera app and attaches it to that location as
 * a photo POD. OnCreate points the camera at a PNG file named after the location's JobLocationId,
 * in a WorkForce folder under the public Pictures directory. OnActivityResult has that file
 * scanned into the media store and, when the capture succeeds, loads a downscaled bitmap from it.
 * ProcessPhoto then reads PNG bytes from Photo, creates or updates the photo POD, sends it to the
 * server and pops the parent tab's back stack; with no photo it shows an alert and pops anyway.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Graphics;
using Android.Provider;
using Android.Net;
using Android.Text;


using Java.Util;
using Java.IO;


using au.com.pelreza.mobile.taskmanagement;

using WorkForce.Core;

using WorkForce.BusinessLayer.Managers;
using WorkForce.Android.UI;
using Android.Media;

namespace WorkForce.Android
{
    public class PhotoFragment : Fragment
    {
        public static readonly string TAG = "PhotoFragment";

        /// <summary>
        /// File the camera writes to; set in OnCreate and read again in OnActivityResult.
        /// </summary>
        Java.IO.File _file;
        /// <summary>
        /// Picture folder; stays null when no camera app was found, which decides the branch at the
        /// end of OnCreate.
        /// </summary>
        Java.IO.File _dir;

        /// <summary>
        /// Downscaled photo; set only in OnActivityResult after a successful capture, so in every
        /// other case ProcessPhoto finds no photo.
        /// </summary>
        Bitmap bitmap;

        public PhotoFragment()
        {
        }


        /// <summary>
        /// Each read compresses the current bitmap into new PNG bytes, and returns null when there
        /// is no bitmap; PNG is lossless, so quality 0 does not degrade it.
        /// </summary>
        public byte[] Photo
        {
            get
            {
                byte[] photo = null;
                if (bitmap != null)
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        bitmap.Compress(Bitmap.CompressFormat.Png, 0, stream);
                        photo = stream.ToArray();
                    }
                }
                return photo;
            }
            private set { }
        }


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (IsThereAnAppToTakePictures())
            {
                CreateDirectoryForPictures();

                if (bitmap != null)
                {
                    bitmap = null;
                }
            }

            // The camera intent is started only when a camera app was found (_dir is then set);
            // else the no-photo message is shown.
            Intent intent = new Intent(MediaStore.ActionImageCapture);

            var app = WorkForceApplication.getApplication();
            var location = app.CurrentLocation;

            // Naming the file by JobLocationId means a retake for the same location writes over
            // the earlier file.
            _file = new Java.IO.File(_dir, string.Format("Location_{0}.png", location.JobLocationId));
            
            // With ExtraOutput set, the camera app saves the full image to this file instead of
            // returning it in the result intent.
            intent.PutExtra(MediaStore.ExtraOutput, global::Android.Net.Uri.FromFile(_file));

            if (_dir != null)
                StartActivityForResult(intent, 0);
            else
                ProcessPhoto();
        }

        
        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // The scan broadcast lets the file show up in gallery apps; it is sent whatever the
            // result code.
            Intent mediaScanIntent = new Intent(Intent.ActionMediaScannerScanFile);
            global::Android.Net.Uri contentUri = global::Android.Net.Uri.FromFile(_file);
            mediaScanIntent.SetData(contentUri);
            Activity.SendBroadcast(mediaScanIntent);

            // A cancelled camera leaves any earlier photo of this stop in the file; it is not taken.
            if (resultCode == Result.Ok)
                bitmap = PhotoFragment.LoadAndResizeBitmap(_file.Path, 300, 300);

            ProcessPhoto();
        }

        public static Bitmap LoadAndResizeBitmap(string fileName, int width, int height)
        {
            // First we get the the dimensions of the file on disk
            BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
            // With InJustDecodeBounds set, this call only fills in the width and height and
            // decodes no pixels.
            BitmapFactory.DecodeFile(fileName, options);

            // Next we calculate the ratio that we need to resize the image by
            // in order to fit the requested dimensions.
            int outHeight = options.OutHeight;
            int outWidth = options.OutWidth;
            int inSampleSize = 1;

            if (outHeight > height || outWidth > width)
            {
                // The shorter side sets the factor: a 4000x3000 image asked to fit 300x300 gets
                // 3000 / 300 = 10.
                inSampleSize = outWidth > outHeight
                                   ? outHeight / height
                                   : outWidth / width;
            }

            // Now we will load the image and have BitmapFactory resize it for us.
            options.InSampleSize = inSampleSize;
            options.InJustDecodeBounds = false;
            return BitmapFactory.DecodeFile(fileName, options);
        }

        /// <summary>
        /// Asks the package manager whether any default activity handles the image-capture intent.
        /// </summary>
        bool IsThereAnAppToTakePictures()
        {
            Intent intent = new Intent(MediaStore.ActionImageCapture);
            PackageManager packageManager = Activity.ApplicationContext.PackageManager;
            if (packageManager != null)
            {
                IList<ResolveInfo> availableActivities = packageManager.QueryIntentActivities (intent, PackageInfoFlags.MatchDefaultOnly);
                return availableActivities != null && availableActivities.Count > 0;
            }
            return false;
        }

        void CreateDirectoryForPictures()
        {
            // Creates Pictures/WorkForce on external storage if it does not exist yet.
            _dir = new Java.IO.File(global::Android.OS.Environment.GetExternalStoragePublicDirectory (global::Android.OS.Environment.DirectoryPictures), "WorkForce");
            if(!_dir.Exists())
            {
                _dir.Mkdirs();
            }
        }

        void ProcessPhoto()
        {
            if (Photo != null && Photo.Length > 0)
            {
                var app = WorkForceApplication.getApplication();
                var location = app.CurrentLocation;
                var job = app.CurrentJob;

                var podName = "Photo taken by " + WorkForce.Configuration.Settings.Username;

                POD locationPOD = UpdateLocationPhotoPOD (location, podName);

                // A null POD means the location has no photo POD type, so nothing is sent.
                if (locationPOD != null)
                {
                    JobLocationsManager.SendPODToServer (job.MivoZaJobId, location.MivoZaJobID, locationPOD);
                }
                // Request code 0 matches the camera activity started in OnCreate. The back-stack
                // pop is posted to the UI thread from a task, and it needs the parent to be a
                // TabContentFragment.
                Activity.FinishActivity(0);
                Task.Factory.StartNew(() => Activity.RunOnUiThread(() => (ParentFragment as TabContentFragment).PopBackStack()));
            }
            else
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(Activity, AlertDialog.ThemeDeviceDefaultDark);
                builder.SetMessage("No Photo is available to save. Please try again.");
                builder.SetNeutralButton(global::Android.Resource.String.Ok, delegate {});
                builder.Show();
                Activity.FinishActivity(0);
                Task.Factory.StartNew(() => Activity.RunOnUiThread(() => (ParentFragment as TabContentFragment).PopBackStack()));
            }
        }

        /// <summary>
        /// If the location already has a photo POD, it is reused: its name, image and type are
        /// overwritten and its Guid is kept. Otherwise a new POD with a fresh Guid is built, then
        /// added to the location and saved only when a photo POD type is found; null is returned
        /// when none is.
        /// </summary>
        POD UpdateLocationPhotoPOD(JobLocation location, string name)
        {
            POD lPOD = JobLocationsManager.GetPhotoPod (location);
            if (lPOD == null)
            {
                POD newPOD = new POD();
                newPOD.PodName = name;
                newPOD.Base64Image = Convert.ToBase64String(Photo, 0, Photo.Length);
                newPOD.ImageType = "image/png";
                newPOD.Guid = Guid.NewGuid().ToString();
                var podType = JobLocationsManager.GetPhotoPODType(location);

                if (podType != null)
                {
                    newPOD.PodType = podType;
                    location.Pods.Add (newPOD);
                    JobLocationsManager.SaveJobLocation (location);
                }
                else
                {
                    // No POD Type found
                    return null;
                }

                return newPOD;
            }
            else
            {
                //Update POD details
                lPOD.PodName = name;
                lPOD.Base64Image = Convert.ToBase64String(Photo, 0, Photo.Length);
                lPOD.ImageType = "image/png";
                lPOD.PodType = JobLocationsManager.GetPhotoPODType(location);
            }
            return lPOD;
        }
    }
}
