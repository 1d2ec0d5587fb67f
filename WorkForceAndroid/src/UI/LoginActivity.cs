/*
 * Runs the login screen: it checks that username, password and vehicle are filled in, then runs
 * LoginHandler.Login on a background task and shows a progress view in place of the form. Progress
 * events from LoginHandler are moved onto the UI thread by HandleOnLoginProgressUpdate and passed
 * to UpdateProgress, which keeps the latest LoginProgress in the headless fragment. A continuation
 * on the task reads that stored progress to either start MasterActivity or show an error under the
 * password field. The retained headless fragment holds the task, its cancellation source and the
 * progress, so a recreated activity sees the same attempt. OnCreate must run first, because every
 * other member reads V and S.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using WorkForce.Android.UI;
using WorkForce.BusinessLayer;
using Mivoza.Runtime.Logging;

namespace WorkForce.Android.UI
{
    /// <summary>
    /// The listed configuration changes are handled by the activity itself, so rotation or keyboard
    /// changes do not recreate it; other recreations rely on the retained fragment.
    /// </summary>
    [Activity (Label = "Login", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class LoginActivity : Activity {
        /// <summary>
        /// Prefixed to the method name in error log entries written by OnKeyUp.
        /// </summary>
        private static readonly string TAG = "LoginActivity";

        // UI references.
        private string mUsername;
        /// <summary>
        /// Captured from the fields at each attempt and read by the background task's closure, not
        /// by the views directly.
        /// </summary>
        private string mPassword;
        private string mVehicle;
        /// <summary>
        /// Set in OnCreate and used by every handler, so nothing may touch it before OnCreate runs.
        /// </summary>
        private ViewWrapper V;
        /// <summary>
        /// Found by tag or created in OnCreate; its properties are the state shared by the UI
        /// thread, the login task and its continuation.
        /// </summary>
        private HeadlessFragment S;

        /// <summary>
        /// Intent extra key read in OnCreate to prefill the username field.
        /// </summary>
        public static readonly string EXTRA_USERNAME = "au.com.pelreza.jalletec.fuels.LoginActivity.extra.USERNAME";

        public LoginActivity() : base() {
        }

        /// <summary>
        /// With no extra, GetStringExtra in OnCreate returns null and the username field starts
        /// empty.
        /// </summary>
        public static void Redirect(Context context)
        {
            Intent i = new Intent(context, typeof(LoginActivity));
            context.StartActivity(i);
        }

        /// <summary>
        /// The username travels in the intent under EXTRA_USERNAME and is shown in the field when
        /// the screen opens.
        /// </summary>
        public static void Redirect(Context context, string username)
        {
            Intent i = new Intent(context, typeof(LoginActivity));
            i.PutExtra(LoginActivity.EXTRA_USERNAME, username);
            context.StartActivity(i);
        }

        /// <summary>
        /// SetContentView must come before the ViewWrapper is used, because every wrapper property
        /// looks its view up in the current layout.
        /// </summary>
        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);

            // Set our view from the "main" layout resource
            SetContentView (Resource.Layout.Login);

            // Get our view accessors
            V = new ViewWrapper(this);

            FragmentManager fm = FragmentManager;
            // Looking the fragment up by tag first reuses a retained instance, so a login task
            // started by an earlier activity instance stays visible to this one.
            S = (HeadlessFragment)(fm.FindFragmentByTag("HeadlessFragment"));
            if (S == null) {
                S = new HeadlessFragment();
                fm.BeginTransaction().Add(S, "HeadlessFragment").Commit();
            }

            // Overwrites the field with the extra on every create, including null when none was
            // given.
            mUsername = Intent.GetStringExtra(EXTRA_USERNAME);
            V.UsernameView.Text = mUsername;

            // On the vehicle field, the last input, an ImeNull action (the Enter key) submits the
            // form; any other action is left unhandled so its default behaviour applies.
            V.VehicleView.EditorAction += (sender, e) => {
                e.Handled = false;
                if (e.ActionId == ImeAction.ImeNull) {
                    attemptLogin();
                    e.Handled = true;
                }
            };

            V.LoginButton.Click += (sender, e) => {
                attemptLogin ();
            };
        }

        /// <summary>
        /// Inflates the main menu; its settings item is handled in OnOptionsItemSelected.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu) {
            MenuInflater inflater = this.MenuInflater;
            inflater.Inflate (Resource.Menu.main, menu);
            return base.OnCreateOptionsMenu (menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item) {
            switch (item.ItemId) {
                    // Opens settings and consumes the selection; other items go to the base class.
                    case Resource.Id.menuSettings:
                    SettingsActivity.Redirect(this);
                    return true;
                default:
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Restores the spinner without animation; the key must match the one written in
        /// OnSaveInstanceState.
        /// </summary>
        protected override void OnRestoreInstanceState(Bundle savedInstanceState) {
            bool visible = savedInstanceState.GetBoolean("ProgressViewVisible");

            showProgress(visible, false);

            base.OnRestoreInstanceState(savedInstanceState);
        }

        protected override void OnSaveInstanceState(Bundle outState) {
            outState.PutBoolean("ProgressViewVisible", (V.LoginStatusView.Visibility == ViewStates.Visible));
            base.OnSaveInstanceState(outState);
        }

        /// <summary>
        /// When no attempt is running, the form is shown again, for example after returning from
        /// MasterActivity once a login finished.
        /// </summary>
        protected override void OnResume() {
            base.OnResume ();

            if (S.AuthTask == null || S.AuthTask.IsCompleted) {
                showProgress (false, true);
            }
        }

        /// <summary>
        /// On Back, a running login is cancelled, or, when the form is showing, a quit dialog
        /// opens; Back is consumed in both cases so the activity is never finished by it. Only
        /// other keys, or an exception, reach the base class.
        /// </summary>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e) {

            try
            {
                // Detect the Back button key up event
                if (keyCode == Keycode.Back) {

                    if (S.AuthTask != null && !S.AuthTask.IsCompleted) {
                        // Cancel any ongoing login attempt
                        S.CancelTokenSource.Cancel();
                        // Waits on a pool thread, so the UI thread is not blocked until the
                        // background login returns.
                        ThreadPool.QueueUserWorkItem (o => {
                            try {
                                // Cancellation only stops the task before it starts, so once Login is
                                // running this waits for it to end. A task cancelled before it started
                                // surfaces here as an AggregateException.
                                S.AuthTask.Wait();
                            } catch (AggregateException ae) {
                                // Each inner exception is printed after the outer message.
                                foreach (var ex in ae.InnerExceptions) {
                                    Console.WriteLine(ae.Message + " " + ex.Message);
                                }
                            }
                        });
                    } else if (V.LoginFormView.Visibility == ViewStates.Visible) {

                        // Show the quit dialog if the login form is currently visible
                        AlertDialog.Builder alertDialog = new AlertDialog.Builder(this, AlertDialog.ThemeDeviceDefaultDark);

                        // OK sends the user to the home screen rather than finishing this
                        // activity, so it stays in the back stack.
                        alertDialog
                            .SetTitle("Exit Application")
                            .SetMessage("Do you wish to exit the application?")
                            .SetPositiveButton(global::Android.Resource.String.Ok, (sender, e2) => {
                                // Return to the home screen
                                var intent = new Intent(Intent.ActionMain);
                                intent.AddCategory(Intent.CategoryHome);
                                // NewTask is set so the home intent starts in its own task.
                                intent.SetFlags(ActivityFlags.NewTask);
                                StartActivity(intent);
                            })
                            .SetNegativeButton(global::Android.Resource.String.Cancel, (sender3, e3) => {
                                // Cancel. Do nothing.
                            })
                            .Show();
                    }

                    // Hack to disable exiting of the login activity
                    return true;
                }
            }

            catch (Exception ex)
            {
                Log.LogErrorStr(TAG + "::OnKeyUp", ex);
            }

            return base.OnKeyUp(keyCode, e);
        }

        /// <summary>
        /// The guard ignores further taps while an attempt is running, so only one login task
        /// exists at a time.
        /// </summary>
        public void attemptLogin() {
            if (S.AuthTask != null && !S.AuthTask.IsCompleted) {
                return;
            }

            // Reset errors.
            V.UsernameView.Error = null;
            V.PasswordView.Error = null;

            // Store values at the time of the login attempt.
            mUsername = V.UsernameView.Text;
            mPassword = V.PasswordView.Text;
            mVehicle = V.VehicleView.Text;

            // cancel records any failed check; focusView ends up as the field that receives focus.
            bool cancel = false;
            View focusView = null;

            // Check for a valid password, if the user entered one.
            if (string.IsNullOrEmpty(mPassword)) {
                V.PasswordView.Error = GetString(Resource.String.error_field_required);
                focusView = V.PasswordView;
                cancel = true;
            }
            // Check for a valid username.
            if (string.IsNullOrEmpty(mUsername)) {
                V.UsernameView.Error = GetString(Resource.String.error_field_required);
                focusView = V.UsernameView;
                cancel = true;
            }
            // Check for a valid vehicle.
            if (string.IsNullOrEmpty(mVehicle)) {
                V.VehicleView.Error = GetString(Resource.String.error_field_required);
                focusView = focusView ?? V.VehicleView;
                cancel = true;
            }
            if (cancel) {
                // There was an error; don't attempt login and focus the first
                // form field with an error.
                focusView.RequestFocus();
            } else {
                // Show a progress spinner, and kick off a background task to
                // perform the user login attempt.
                V.LoginStatusMessageView.SetText(Resource.String.login_progress_signing_in);

                // The bar starts indeterminate; UpdateProgress switches it to a percentage once
                // code table progress arrives.
                V.ProgressBar.Indeterminate = true;
                V.ProgressBar.Max = 100;

                showProgress(true, true);

                // Use Task library to auotmatically run login off UI thread
                S.CancelTokenSource = new CancellationTokenSource();

                // A fresh source per attempt, so a cancel issued against an earlier attempt does
                // not affect this one.
                CancellationToken ct = S.CancelTokenSource.Token;

                // The token passed here only stops the task before it starts; once running, its
                // result is true only when the progress last stored by UpdateProgress reports
                // IsComplete.
                S.AuthTask = Task<bool>.Factory.StartNew (
                    () =>{
                        ct.ThrowIfCancellationRequested();
                        // The handler is attached to the static event just before Login runs and
                        // detached in the continuation.
                        LoginHandler.onLoginProgressUpdate += HandleOnLoginProgressUpdate;
                        LoginHandler.Login(mUsername, mPassword, mVehicle);
                        return S.CurrentProgress != null && S.CurrentProgress.IsComplete;
                    }, S.CancelTokenSource.Token);

                // The continuation runs once AuthTask ends, whether it completed, faulted or was
                // cancelled, and decides success from S.CurrentProgress rather than from the
                // task's result.
                S.AuthTask.ContinueWith(task => {
                    // Wait until authentication is compete
                    while (!S.AuthTask.IsCompleted) {
                        // Set thread to complete
                        if (ct.IsCancellationRequested) {
                            S.CurrentProgress = null;
                            LoginHandler.onLoginProgressUpdate -= HandleOnLoginProgressUpdate;

                            ct.ThrowIfCancellationRequested();
                        }

                        Thread.Sleep(1000);
                    }

                    // Show login status
                    RunOnUiThread(() =>{

                        // Is the login status complete, then start main activity
                        if (S.CurrentProgress != null && S.CurrentProgress.IsComplete) {
                            // On success MasterActivity is started on top of this activity.
                            var intent = new Intent(this, typeof(MasterActivity));
                            this.StartActivity(intent);

                        } else {
                            showProgress(false, true);

                            // Used when the stored progress is missing or gives no failure reason.
                            var errorMessage = GetString(Resource.String.error_incorrect_password);

                            // Set the failure message if it exists
                            if (S.CurrentProgress != null && !String.IsNullOrEmpty(S.CurrentProgress.FailureReason)) {
                                errorMessage = S.CurrentProgress.FailureReason;
                            }

                            V.PasswordView.Error = errorMessage;

                            /* Clear password for security reasons */
                            V.PasswordView.Text = null;
                            V.PasswordView.RequestFocus();
                        }

                        // Clearing the progress makes the next attempt's first event take the
                        // "signing in" branch of UpdateProgress.
                        S.CurrentProgress = null;
                        LoginHandler.onLoginProgressUpdate -= HandleOnLoginProgressUpdate;
                    });
                });
            }
        }

        /// <summary>
        /// Raised on the login thread; the update is posted to the UI thread because UpdateProgress
        /// changes views.
        /// </summary>
        void HandleOnLoginProgressUpdate(object sender, LoginHandler.LoginProgressEventArgs e)
        {
            RunOnUiThread (() => {
                UpdateProgress(e.Progress);
            });
        }

        /// <summary>
        /// Compares each event with the previous one in S.CurrentProgress: the first in-progress
        /// event shows "signing in", then authentication decides "connecting" or failure, and later
        /// code table or job percentages strictly between 0 and 100 drive the bar.
        /// </summary>
        public void UpdateProgress(LoginProgress progress) {

            if (progress.InProgress) {

                // Handle starting of login attempt
                if (S.CurrentProgress == null || !S.CurrentProgress.InProgress) {
                    V.LoginStatusMessageView.SetText(Resource.String.login_progress_signing_in);

                } else if (!S.CurrentProgress.Authenticated) {
                    if (progress.Authenticated) {
                        V.LoginStatusMessageView.SetText(Resource.String.login_progress_connecting);
                    } else {
                        // Marks the incoming object as failed; it is then stored as
                        // CurrentProgress and read by the continuation.
                        progress.Failed = true;
                    }

                    // Download Code table process
                } else if (progress.CodeTableProgress > 0 && progress.CodeTableProgress < 100) {
                    // The bar stays indeterminate until the first code table percentage arrives.
                    V.ProgressBar.Indeterminate = false;
                    // A percentage of 0 or 100 skips this branch and leaves the bar as it was.
                    V.ProgressBar.Progress = progress.CodeTableProgress;
                    V.LoginStatusMessageView.Text = "Downloading Code Tables";

                    // Job File Download process
                } else if (progress.JobsDownloadProgress > 0 && progress.JobsDownloadProgress < 100) {
                    // Job percentages reuse the same bar without changing its indeterminate
                    // setting.
                    V.ProgressBar.Progress = progress.JobsDownloadProgress;
                    V.LoginStatusMessageView.Text = "Downloading Jobs";
                }

            } else if (progress.Failed) {
                // A failure that is no longer in progress shows its reason in the status text.
                V.LoginStatusMessageView.Text = progress.FailureReason;
            }

            // Stored on every event, so the next event is compared with this one.
            S.CurrentProgress = progress;
        }

        /// <summary>
        /// Shows the progress UI and hides the login form.
        /// </summary>
        private void showProgress(bool show, bool showAnimation) {

            // Animation only works on Honeycomb and later
            if (showAnimation && (int) global::Android.OS.Build.VERSION.SdkInt >= 13) {

                // Animation taken from https://developer.android.com/reference/android/view/ViewPropertyAnimator.html
                int shortAnimTime = 0;

                // Both views are made visible before the fades start; each end action then sets
                // the final visibility. For show true the status view fades in and the form ends
                // Gone.
                V.LoginStatusView.Visibility = ViewStates.Visible;
                V.LoginStatusView.Animate().SetDuration(shortAnimTime).Alpha(show ? 1 : 0).WithEndAction (
                    new Java.Lang.Runnable(() => V.LoginFormView.Visibility = show ? ViewStates.Gone : ViewStates.Visible));

                V.LoginFormView.Visibility = ViewStates.Visible;
                V.LoginFormView.Animate().SetDuration(shortAnimTime).Alpha(show ? 0 : 1).WithEndAction (
                    new Java.Lang.Runnable(() => V.LoginStatusView.Visibility = show ? ViewStates.Visible : ViewStates.Gone));

            } else {
                // Without animation only visibility changes; alpha values are left as they are.
                V.LoginStatusView.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
                V.LoginFormView.Visibility = show ? ViewStates.Gone : ViewStates.Visible;
            }

            // Hide on screen keyboard when progress animation is shown
            if (show) {
                // Hides the keyboard using the status view's window token.
                var inputManager = (InputMethodManager) GetSystemService(Activity.InputMethodService);
                inputManager.HideSoftInputFromWindow(V.LoginStatusView.WindowToken, HideSoftInputFlags.None);
            }
        }

        /// <summary>
        /// Each property calls FindViewById on every access; nothing is cached, so results always
        /// follow the activity's current layout.
        /// </summary>
        private class ViewWrapper {
            private Activity activity;

            public ViewWrapper(Activity activity) {
                this.activity = activity;
            }

            public EditText UsernameView { get { return (EditText) activity.FindViewById(Resource.Id.auth_login_username); } }
            public EditText PasswordView { get { return (EditText) activity.FindViewById(Resource.Id.auth_login_password); } }
            public EditText VehicleView { get { return (EditText) activity.FindViewById(Resource.Id.auth_login_vehicle); } }

            public View LoginFormView { get { return activity.FindViewById(Resource.Id.login_form); } }
            public View LoginStatusView { get { return activity.FindViewById(Resource.Id.login_status); } }
            public TextView LoginStatusMessageView { get { return (TextView) activity.FindViewById(Resource.Id.login_status_message); } }
            public ProgressBar ProgressBar { get { return (ProgressBar) activity.FindViewById(Resource.Id.login_progress); } }

            public View LoginButton { get { return activity.FindViewById(Resource.Id.auth_login_button); } }
        }

        /// <summary>
        /// A fragment with no UI that holds one login attempt's state so the activity and its
        /// background work share the same objects.
        /// </summary>
        public class HeadlessFragment : Fragment {

            public HeadlessFragment() : base() {
            }

            /// <summary>
            /// Holds the details of the current login attempt and whether the login is completed
            /// </summary>
            public Task<bool> AuthTask {
                get; set;
            }

            /// <summary>
            /// Replaced by attemptLogin for each attempt and cancelled by OnKeyUp on Back.
            /// </summary>
            public CancellationTokenSource CancelTokenSource {
                get; set;
            }

            /// <summary>
            /// Written on the UI thread by UpdateProgress and the continuation, and read by the
            /// task's result expression.
            /// </summary>
            public LoginProgress CurrentProgress {
                get; set;
            }

            public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
            {
                // Returning null keeps the fragment headless.
                return null;
            }

            public override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);
                // Keeps this instance across activity recreation, so AuthTask, the token source
                // and progress survive.
                RetainInstance = true;
            }
        }


    }

}
