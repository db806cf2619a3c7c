/*
 * Asks for an identification, typed or scanned, and returns it to the calling activity as the new
 * session identification. Every text change runs HandleData, which looks the text up in the lookup
 * database and shows the OK button only for a known entry with a description whose text is a valid
 * file name; OpenMainActivity checks that button's visibility before doing anything. Before a new
 * identification is accepted, OpenMainActivity forces an upload of finished registrations and
 * refuses while any remain. Zebra, Datalogic and Cipherlab receivers live from OnCreate to
 * OnDestroy, the Honeywell receiver from OnResume to OnPause, and all write scans into the edit
 * text.
 */
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.AppCompat.App;
using Google.Android.Material.TextField;
using Motoscan.Receivers;
using Cylario.Repositories;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Android.Views.View;
using Uri = System.Uri;
using Android.App;

namespace Motoscan.Activities;

[Activity(Label = "ActivityPreIdentifier", Exported = false)]
public class ActivityIdentificationScreen : AppCompatActivity
{
    public static int RequestCode = 600;
    private readonly MotorolaScannerBroadcastReceiver _zebraBroadcastReceiver = new();
    private readonly DatalogicBroadcastReceiver _datalogicScannerBroadcastReceiver = new();
    private readonly CipherlabScannerBroadcastReceiver _cipherlabScannerBroadcastReceiver = new();
    private readonly HoneywellBroadcastReceiver _honeywellScannerBroadcastReceiver = new();
    /// <summary>
    /// Guards InitScanner so the three receivers are registered and OnScanDataReceived subscribed
    /// at most once until FinalizeScanner clears it; subscribing twice would call
    /// OnScanDataReceived twice per scan.
    /// </summary>
    private bool _scannerStarted;
    TextInputLayout _textInputLayout;
    AppCompatEditText _appCompatEditText;
    TextView _textViewDescription;
    TextView _textViewTitle;
    TextView _textViewError;
    AppCompatButton _btn;
    private const int requestCameraPermissionId = 101;

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);

        // Set the view from the "PreIdentifier" layout resource
        SetContentView(Resource.Layout.activity_pre_identifier);
        _textInputLayout = FindViewById<TextInputLayout>(Resource.Id.textInputLayout1);
        _textViewTitle = FindViewById<TextView>(Resource.Id.textView1);
        _appCompatEditText = FindViewById<AppCompatEditText>(Resource.Id.appCompatEditText1);
        _textViewDescription = FindViewById<TextView>(Resource.Id.textView3);
        _textViewError = FindViewById<TextView>(Resource.Id.textView4);
        _btn = FindViewById<AppCompatButton>(Resource.Id.btnOk);
        _btn.Click += (s, e) =>
        {
            OpenMainActivity();
        };
        // The screen caption comes from the system settings in the lookup database, not from a
        // string resource.
        var sysSettings = MotoscanApplication.MotoscanInstance.LookupDatabase.GetSysSettings();
        _textViewTitle.Text = sysSettings.IdentificationScreenCaption;
        _appCompatEditText.RequestFocus();

        // Hidden until HandleData accepts the current text; OpenMainActivity does nothing while it
        // is hidden.
        _btn.Visibility = ViewStates.Gone;
        _appCompatEditText.KeyPress += (s, e) =>
        {
            // Leaving Handled false passes the key on to the edit text's own handling, so typing
            // still works; Enter additionally tries to proceed.
            e.Handled = false;
            if (e.KeyCode == Keycode.Enter)
            {
                OpenMainActivity();
            }
        };

        // Text set by OnScanDataReceived also raises this event, so scanned and typed
        // identifications are validated the same way.
        _appCompatEditText.TextChanged += (s, e) => HandleData();
        _textViewError.Visibility = ViewStates.Gone;
        _textViewDescription.Visibility = ViewStates.Gone;

        InitScanner();

        // Sends the soft scan trigger so an internal scanner starts reading as soon as the screen
        // opens.
        TurnOnScanner();
    }

    private async void OpenMainActivity()
    {
        // A hidden button means either no accepted identification or a call already in progress,
        // so Enter or a second tap is ignored.
        if (_btn.Visibility == ViewStates.Gone)
        {
            return;
        }
        _textViewError.Visibility = ViewStates.Gone;
        try
        {
            // Hidden for the whole attempt to block re-entry; the finally block shows it again on
            // every exit, including when an exception is thrown.
            _btn.Visibility = ViewStates.Gone;

            var unsynchronizedData = MotoscanApplication.MotoscanInstance.MotoscanRepository.GetAllRegistrationCollectionFinishedAndNotUploaded().Count > 0;

            // Re-entering the identification of the current session skips the unsynchronized-data
            // check, so the user can stay in that session with uploads pending.
            if (MotoscanApplication.MotoscanInstance.ApplicationInformation.SessionIdentification == _appCompatEditText.Text)
            {
                unsynchronizedData = false;
            }

            if (unsynchronizedData)
            {
                // The synchronization task is not awaited; its end is detected by polling
                // IsUploadingData below.
                _ = MotoscanApplication.MotoscanInstance.Service.DataSynchronization.ForceDataSynchronization();

                //Wait for the upload to finish, off the main thread so the screen keeps answering
                await Task.Run(() =>
                {
                    // The 2 s pause gives the forced synchronization time to start before
                    // IsUploadingData is polled; polling at once could see false and end the wait
                    // before any upload began. The loop then checks every 10 ms with no time
                    // limit.
                    Thread.Sleep(2000);

                    while (MotoscanApplication.MotoscanInstance.Service.IsUploadingData)
                    {
                        Thread.Sleep(10);
                    }
                });

                // Counted again: only if the upload cleared every finished registration may the
                // identification change.
                unsynchronizedData = MotoscanApplication.MotoscanInstance.MotoscanRepository.GetAllRegistrationCollectionFinishedAndNotUploaded().Count > 0;
            }

            if (!unsynchronizedData)
            {
                // The identification and the description shown by HandleData are stored
                // application-wide before the result is returned.
                MotoscanApplication.MotoscanInstance.ApplicationInformation.SessionIdentification = _appCompatEditText.Text;
                MotoscanApplication.MotoscanInstance.ApplicationInformation.SessionDescription = _textViewDescription.Text;
                Intent data = new Intent();
                data.PutExtra("StartedFromIdentifierScreen", true);
                // The caller receives Result.Ok with StartedFromIdentifierScreen set to true.
                SetResult(Result.Ok, data);
                Finish();
                return;
            }
            // Reached when registrations are still not uploaded after the wait; the button comes
            // back in finally so the user can retry.
            _textViewError.Text = "You have unsynchronized data. Please try again.";
            _textViewError.Visibility = ViewStates.Visible;
        }
        finally
        {
            _btn.Visibility = ViewStates.Visible;
        }
    }

    /// <summary>
    /// True for non-empty text without any character from Path.GetInvalidFileNameChars; for example
    /// "AB/12" fails because '/' is invalid in a file name.
    /// </summary>
    private bool ValidFileName(string fileName)
    {
        return !string.IsNullOrEmpty(fileName) && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
    }


    /// <summary>
    /// Every call first hides the button, error and description, so an unknown identification or
    /// one with an empty description leaves all three hidden. A known one with a valid file name
    /// shows the button and description; an invalid name shows its description with an error but no
    /// button, so it cannot be accepted.
    /// </summary>
    private void HandleData()
    {
        var result = MotoscanApplication.MotoscanInstance.LookupDatabase.GetIdentification(_appCompatEditText.Text);
        _btn.Visibility = ViewStates.Gone;
        _textViewError.Visibility = ViewStates.Gone;
        _textViewDescription.Visibility = ViewStates.Gone;

        if (result != null && !string.IsNullOrEmpty(result.Description))
        {
            if (ValidFileName(_appCompatEditText.Text))
            {
                _btn.Visibility = ViewStates.Visible;
                _textViewDescription.Text = result.Description;
                _textViewDescription.Visibility = ViewStates.Visible;
            }
            else
            {
                _textViewError.Text = _appCompatEditText.Text + " is not a valid identifier.";
                _textViewError.Visibility = ViewStates.Visible;
                _textViewDescription.Text = result.Description;
                _textViewDescription.Visibility = ViewStates.Visible;
            }
        }
    }

    /// <summary>
    /// Left empty so back does nothing; the screen closes only through Finish in OpenMainActivity.
    /// </summary>
    public override void OnBackPressed()
    {

    }

    private void InitScanner()
    {
        if (_scannerStarted)
            return;

        _scannerStarted = true;

        StartZebraScanner();
        StartDatalogicScanner();
        StartCipherlabScanner();
    }

    private void ShowError(bool show)
    {
        _textViewError.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
        _textViewDescription.Visibility = !show ? ViewStates.Visible : ViewStates.Gone;
    }

    public void TurnOnScanner()
    {
        // Only devices reporting an internal scanner get the soft trigger broadcast.
        if (MotoscanApplication.MotoscanInstance.DeviceInformation.InternalScannerAvailable)
        {
            StartBarcodeScanner();
        }
    }

    private void StartBarcodeScanner()
    {
        // The trigger uses the Zebra receiver's action and extra names with the START_SCANNING
        // parameter and is broadcast from this activity.
        Intent intent = new Intent();
        intent.SetAction(MotorolaScannerBroadcastReceiver.SoftScanTrigger);
        intent.PutExtra(MotorolaScannerBroadcastReceiver.ExtraData, "START_SCANNING");
        SendBroadcast(intent);
    }

    protected override void OnDestroy()
    {
        // Receivers are registered on the application context, which outlives the activity, so
        // they are unregistered here.
        FinalizeScanner();
        base.OnDestroy();
    }

    private void FinalizeScanner()
    {
        // Clearing the flag lets InitScanner register again; each Stop method swallows its own
        // exceptions, so one failing receiver does not keep the others registered.
        _scannerStarted = false;
        try
        {
            StopZebraScanner();
            StopDatalogicScanner();
            StopCipherlabScanner();
        }
        catch
        {

        }
    }

    /// <summary>
    /// The Honeywell receiver is active only while the screen is in the foreground: OnPause
    /// unsubscribes, sends the release broadcast and unregisters it, and OnResume registers it
    /// again.
    /// </summary>
    protected override void OnPause()
    {
        base.OnPause();
        StopHoneywellScanner();
    }


    protected override void OnResume()
    {
        base.OnResume();
        StartHoneywellScanner();
    }

    private void OnScanDataReceived(Object sender, ScannerEventArgs e)
    {
        // Setting the text raises TextChanged, which runs HandleData on the scanned value; earlier
        // text is replaced, not appended.
        _appCompatEditText.Text = e.Data;
    }

    private void StopHoneywellScanner()
    {
        // UnregisterReceiver throws when the receiver is not currently registered; the empty catch
        // ignores that and any other failure, as in the other Stop methods.
        try
        {
            _honeywellScannerBroadcastReceiver.ScanDataReceived -= OnScanDataReceived;
            _honeywellScannerBroadcastReceiver.ReleaseScanner(Android.App.Application.Context);
            Android.App.Application.Context.UnregisterReceiver(_honeywellScannerBroadcastReceiver);
        }
        catch
        {

        }
    }

    private void StopCipherlabScanner()
    {
        try
        {
            _cipherlabScannerBroadcastReceiver.ScanDataReceived -= OnScanDataReceived;
            Android.App.Application.Context.UnregisterReceiver(_cipherlabScannerBroadcastReceiver);
        }
        catch
        {

        }
    }

    private void StopDatalogicScanner()
    {
        try
        {
            _datalogicScannerBroadcastReceiver.ScanDataReceived -= OnScanDataReceived;
            Android.App.Application.Context.UnregisterReceiver(_datalogicScannerBroadcastReceiver);
        }
        catch
        {

        }
    }

    private void StopZebraScanner()
    {
        try
        {
            _zebraBroadcastReceiver.ScanDataReceived -= OnScanDataReceived;
            Android.App.Application.Context.UnregisterReceiver(_zebraBroadcastReceiver);
        }
        catch
        {

        }
    }


    private void StartHoneywellScanner()
    {
        // The handler is added before registration so no broadcast arrives without a subscriber;
        // this filter has only the action, while the Datalogic, Cipherlab and Zebra filters also
        // require a category.
        _honeywellScannerBroadcastReceiver.ScanDataReceived += OnScanDataReceived;
        IntentFilter intentFilter = new IntentFilter(HoneywellBroadcastReceiver.IntentAction);
        Android.App.Application.Context.RegisterReceiver(_honeywellScannerBroadcastReceiver, intentFilter);
    }

    private void StartDatalogicScanner()
    {
        _datalogicScannerBroadcastReceiver.ScanDataReceived += OnScanDataReceived;
        IntentFilter intentFilter = new IntentFilter(DatalogicBroadcastReceiver.IntentAction);
        intentFilter.AddCategory(DatalogicBroadcastReceiver.IntentCategory);
        Android.App.Application.Context.RegisterReceiver(_datalogicScannerBroadcastReceiver, intentFilter);
    }

    private void StartCipherlabScanner()
    {
        _cipherlabScannerBroadcastReceiver.ScanDataReceived += OnScanDataReceived;
        IntentFilter intentFilter = new IntentFilter(CipherlabScannerBroadcastReceiver.IntentAction);
        intentFilter.AddCategory(CipherlabScannerBroadcastReceiver.IntentCategory);
        Android.App.Application.Context.RegisterReceiver(_cipherlabScannerBroadcastReceiver, intentFilter);
    }

    private void StartZebraScanner()
    {
        _zebraBroadcastReceiver.ScanDataReceived += OnScanDataReceived;
        IntentFilter intentFilter = new IntentFilter(MotorolaScannerBroadcastReceiver.IntentAction);
        intentFilter.AddCategory(MotorolaScannerBroadcastReceiver.IntentCategory);
        Android.App.Application.Context.RegisterReceiver(_zebraBroadcastReceiver, intentFilter);
    }
}
