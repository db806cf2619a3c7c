/*
 * The activity looks up its menu by the guid in the intent and builds a value holder for every
 * text and photo field of that menu, but only fields marked as shown become steps in the on-screen
 * sequence. ShowField swaps the current field's edit text or photo controls into one container,
 * while the values stay in the dictionaries keyed by field guid. Scans from four broadcast
 * receivers, subscribed only between OnResume and OnPause, reach the current text field through
 * OnScanDataReceived and SetScannedValue. Photo files carry a per-instance prefix, so leaving with
 * back deletes them and Save keeps them. Save writes the values of all these fields, hidden ones
 * included.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using com.velvimex.motoscan.customWidgets;
using Cylario.Repositories;
using Cylario.Utilities;
using Google.Android.Material.Snackbar;
using Motoscan.Receivers;
using TalsaVio.ADF;
using TalsaVio.Settings.Field;
using TalsaVio.Settings.Menu;

namespace Motoscan.Activities;

/// <summary>
/// Registration screen of one menu; started for result by the main menu with the menu's guid.
/// The menu's fields are shown one at a time: text fields take typed or scanned values (through the field's ADF rules),
/// photo fields take camera pictures and open the gallery. Save stores a finished registration collection.
/// </summary>
[Activity(Label = "RegistrationActivity", Exported = false)]
public class RegistrationActivity : AppCompatActivity
{
    /// <summary>
    /// Intent extra key under which the caller passes the menu guid; a missing extra is read as an
    /// empty string.
    /// </summary>
    public static string MenuGuid = "RegistrationActivity.MENUGUID";
    /// <summary>
    /// Lets OnActivityResult tell the camera result apart from the gallery result.
    /// </summary>
    private const int TakePhotoRequestCode = 2000;

    /// <summary>
    /// One receiver per scanner family. Each is registered and subscribed in OnResume and released
    /// in OnPause, and each feeds OnScanDataReceived.
    /// </summary>
    private readonly MotorolaScannerBroadcastReceiver _zebraBroadcastReceiver = new();
    private readonly DatalogicBroadcastReceiver _datalogicScannerBroadcastReceiver = new();
    private readonly CipherlabScannerBroadcastReceiver _cipherlabScannerBroadcastReceiver = new();
    private readonly HoneywellBroadcastReceiver _honeywellScannerBroadcastReceiver = new();

    private IMenuSetting _menuSetting;
    private readonly List<IFieldSetting> _fields = new();
    /// <summary>
    /// Holds the edit text views themselves, keyed by field guid, hidden fields included. A view
    /// keeps its text while it is out of the container.
    /// </summary>
    private readonly Dictionary<string, MotoscanEditText> _textValues = new();
    /// <summary>
    /// File names only, not paths, per photo field guid. They are combined with the photo directory
    /// where a path is needed.
    /// </summary>
    private readonly Dictionary<string, List<string>> _photoValues = new();
    /// <summary>
    /// Position in _fields, the shown fields only, not in the menu's FieldSettings.
    /// </summary>
    private int _currentIndex;
    /// <summary>
    /// A guid in "N" format (32 hex digits) that is new for each activity instance. Every photo
    /// name of this registration starts with it, which is how OnBackPressed finds them.
    /// </summary>
    private readonly string _photoPrefix = Guid.NewGuid().ToString("N");
    /// <summary>
    /// Full path the camera was told to write to. OnActivityResult reads it to record or delete the
    /// file.
    /// </summary>
    private string _pendingPhoto;

    private TextView _fieldTitle;
    private ViewGroup _fieldContainer;
    private TextView _photoCount;
    private Button _takePhoto;
    private Button _gallery;

    protected override void OnCreate(Bundle savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        SetContentView(Resource.Layout.activity_registration);

        var menuGuid = Intent.GetStringExtra(MenuGuid) ?? "";
        // Find yields null when no menu has that guid. The null checks below then leave an empty
        // title and no fields.
        _menuSetting = MotoscanApplication.MotoscanInstance.SettingManager.MenuSettings.Find(m => m.MenuGuid == menuGuid);

        var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.registration_toolbar);
        toolbar.Title = _menuSetting?.MenuTitle ?? "";
        SetSupportActionBar(toolbar);
        SupportActionBar.SetDisplayHomeAsUpEnabled(true);

        _fieldTitle = FindViewById<TextView>(Resource.Id.registration_field_title);
        _fieldContainer = FindViewById<ViewGroup>(Resource.Id.registration_field_container);
        _photoCount = FindViewById<TextView>(Resource.Id.registration_photo_count);
        _takePhoto = FindViewById<Button>(Resource.Id.registration_take_photo);
        _gallery = FindViewById<Button>(Resource.Id.registration_gallery);
        _takePhoto.Click += (s, e) => TakePhoto();
        _gallery.Click += (s, e) => OpenGallery();
        // Out-of-range indices are passed on as they are; ShowField clamps them, so "previous" on
        // the first field stays on it.
        FindViewById<Button>(Resource.Id.registration_previous).Click += (s, e) => ShowField(_currentIndex - 1);
        FindViewById<Button>(Resource.Id.registration_next).Click += (s, e) => ShowField(_currentIndex + 1);
        FindViewById<Button>(Resource.Id.registration_save).Click += (s, e) => Save();

        // every field keeps its value; hidden fields keep their default value
        foreach (var field in _menuSetting?.FieldSettings.OfType<IFieldSetting>() ?? Enumerable.Empty<IFieldSetting>())
        {
            if (field is TextFieldSetting textField)
            {
                // Inflated with attachToRoot false, so the view is not yet in the container;
                // ShowField adds it when its field becomes current. The cast needs the layout's
                // root to be a MotoscanEditText.
                var editText = (MotoscanEditText)LayoutInflater.Inflate(Resource.Layout.item_registration_field, _fieldContainer, false);
                editText.Text = textField.DefaultValue;
                editText.ReadOnly = textField.ReadOnly;
                // Enter on key down moves to the next field. Every other key stays unhandled, so
                // typing goes on as usual, and the key-up of Enter does not advance a second time.
                editText.KeyPress += (s, e) =>
                {
                    e.Handled = false;
                    if (e.KeyCode == Keycode.Enter && e.Event.Action == KeyEventActions.Down)
                    {
                        e.Handled = true;
                        ShowField(_currentIndex + 1);
                    }
                };
                _textValues[field.FieldSettingGuid] = editText;
            }
            else if (field is PhotoFieldSetting)
            {
                _photoValues[field.FieldSettingGuid] = new List<string>();
            }
            else
            {
                // Fields of any other kind get no holder, so they are neither shown nor saved.
                continue;
            }

            // Only shown fields become steps. Hidden fields still have holders with their default
            // values, and Save writes those.
            if (field.ShowField)
            {
                _fields.Add(field);
            }
        }

        // With no shown fields this clears the title and hides the photo controls.
        ShowField(0);
    }

    /// <summary>
    /// Shows the field at that position (kept within the fields): its edit text, or the photo count and buttons.
    /// </summary>
    private void ShowField(int index)
    {
        // Clamps the index and stores it as current. With 3 fields, 5 becomes 2 and -1 becomes 0.
        // With no fields, field is null and _currentIndex keeps its value.
        var field = _fields.Count > 0 ? _fields[_currentIndex = Math.Clamp(index, 0, _fields.Count - 1)] : null;
        _fieldTitle.Text = field?.FieldTitle ?? "";
        // Removes the previous field's view. The view stays in _textValues, so its text survives
        // navigation.
        _fieldContainer.RemoveAllViews();

        var isPhotoField = field is PhotoFieldSetting;
        // A chained assignment: all three controls share one visibility.
        _photoCount.Visibility = _takePhoto.Visibility = _gallery.Visibility = isPhotoField ? ViewStates.Visible : ViewStates.Gone;
        if (isPhotoField)
        {
            // Shows, for example, "2 / 5". A maximum of 0 shows "/ 0", which TakePhoto treats as
            // no limit.
            _photoCount.Text = _photoValues[field.FieldSettingGuid].Count + " / " + ((PhotoFieldSetting)field).MaximumPictureCount;
        }
        else if (field != null)
        {
            var editText = _textValues[field.FieldSettingGuid];
            _fieldContainer.AddView(editText);
            // Focus makes typed keys and the Enter handler go to this field.
            editText.RequestFocus();
        }
    }

    /// <summary>
    /// A scan goes into the current text field: through the field's enabled ADF rules whose criteria match (the first
    /// that copies a value gives the field's value, ForwardData fills the fields it names), or as it came when the field
    /// has no rules. A failed rule leaves the field as it was.
    /// </summary>
    private void OnScanDataReceived(object sender, ScannerEventArgs e)
    {
        // Scans are dropped when there are no fields or the current field is a photo field.
        if (_fields.Count == 0 || _fields[_currentIndex] is not TextFieldSetting field)
        {
            return;
        }

        // A null aim code becomes "" before it is used for rule matching and execution.
        var aimCodeIdentifier = e.AimCodeIdentifier ?? "";
        if (field.AdfRulesList.Count == 0)
        {
            SetScannedValue(field, e.Data);
            return;
        }

        // Evaluated once, before any rule runs; only enabled rules whose criteria match take part.
        var rules = field.AdfRulesList.Where(r => r.Enabled && r.CriteriaMatch(aimCodeIdentifier, e.Data)).ToList();
        if (rules.Count == 0)
        {
            // No enabled rule matches: the user is told and the field keeps its value.
            Snackbar.Make(_fieldContainer, GetString(Resource.String.registration_no_matching_rule), Snackbar.LengthLong).Show();
            return;
        }

        foreach (var rule in rules)
        {
            // The forwarding handler is attached only while this rule executes. The finally block
            // removes it even when Execute throws, so repeated scans do not stack handlers and
            // fill forwarded fields several times.
            rule.ForwardData += OnForwardData;
            try
            {
                var result = rule.Execute(aimCodeIdentifier, e.Data);
                // The pattern binds before &&, so either result kind counts only when its data is
                // not empty. The first such rule sets the field and ends the loop; otherwise the
                // next rule runs, and if none returns data the field keeps its value.
                if (result.ActionResult is ActionResult.ValueReturned or ActionResult.NoValueReturned && result.ReturnData != "")
                {
                    SetScannedValue(field, result.ReturnData);
                    return;
                }
            }
            finally
            {
                rule.ForwardData -= OnForwardData;
            }
        }
    }

    private void OnForwardData(object sender, ForwardDataToFieldsEventArgs e)
    {
        foreach (var guid in e.FieldGuids)
        {
            // Searches the menu's FieldSettings rather than _fields, so forwarded data can also
            // fill hidden text fields. Guids with no matching text field are skipped.
            var field = _menuSetting.FieldSettings.OfType<TextFieldSetting>().FirstOrDefault(f => f.FieldSettingGuid == guid);
            if (field != null)
            {
                SetScannedValue(field, e.Value);
            }
        }
    }

    /// <summary>
    /// A scanned value replaces the field's value unless the field takes no scans (a field that takes no typing stays read-only).
    /// </summary>
    private void SetScannedValue(TextFieldSetting field, string value)
    {
        // Fields that take no scans ignore both direct and forwarded scan values.
        if (field.DisableScannerInput)
        {
            return;
        }

        var editText = _textValues[field.FieldSettingGuid];
        // ReadOnly is lifted around the assignment and then restored from the field setting, so
        // scans also fill fields set as read-only.
        editText.ReadOnly = false;
        editText.Text = value;
        editText.ReadOnly = field.ReadOnly;
    }

    /// <summary>
    /// Asks the camera for a picture into the photo directory; the file name starts with this registration's prefix.
    /// </summary>
    private void TakePhoto()
    {
        // The cast holds because the photo buttons are visible only while a photo field is
        // current.
        var field = (PhotoFieldSetting)_fields[_currentIndex];
        // A maximum of 0 means no limit. With a maximum of 3 and 3 photos taken, the snackbar is
        // shown and no camera starts.
        if (field.MaximumPictureCount > 0 && _photoValues[field.FieldSettingGuid].Count >= field.MaximumPictureCount)
        {
            Snackbar.Make(_fieldContainer, GetString(Resource.String.registration_photo_limit), Snackbar.LengthLong).Show();
            return;
        }

        var photoDirectory = MotoscanApplication.MotoscanInstance.Folders.PhotoDirectory;
        Directory.CreateDirectory(photoDirectory);
        // Starts from the candidate name "<prefix>.jpg" in the photo directory. Whatever path the
        // helper returns is remembered for OnActivityResult.
        _pendingPhoto = FileUtils.GetIncrementedFileNameIfExist(Path.Combine(photoDirectory, _photoPrefix + ".jpg"));

        var intent = new Intent(MediaStore.ActionImageCapture);
        // With ExtraOutput set, the camera app writes the picture to this file instead of
        // returning it in the result intent.
        intent.PutExtra(MediaStore.ExtraOutput, Android.Net.Uri.FromFile(new Java.IO.File(_pendingPhoto)));
        StartActivityForResult(intent, TakePhotoRequestCode);
    }

    private void OpenGallery()
    {
        var field = _fields[_currentIndex];
        var intent = new Intent(this, typeof(ActivityImageGallery));
        intent.PutExtra("image", string.Join(",", _photoValues[field.FieldSettingGuid]));
        intent.PutExtra("directory", MotoscanApplication.MotoscanInstance.Folders.PhotoDirectory);
        intent.PutExtra("title", field.FieldTitle);
        // The current index goes out and comes back in the result, so the returned list is applied
        // to the field the gallery was opened for.
        intent.PutExtra("previousIndex", _currentIndex);
        StartActivityForResult(intent, ActivityImageGallery.ActivityImageGalleryActivityCode);
    }

    protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
    {
        base.OnActivityResult(requestCode, resultCode, data);
        if (requestCode == TakePhotoRequestCode)
        {
            // A photo is recorded only when the camera reports success and the file is really
            // there. Only its file name is kept.
            if (resultCode == Result.Ok && File.Exists(_pendingPhoto))
            {
                _photoValues[_fields[_currentIndex].FieldSettingGuid].Add(Path.GetFileName(_pendingPhoto));
            }
            else if (File.Exists(_pendingPhoto))
            {
                // A cancelled or failed capture may still leave a file behind; it is deleted so it
                // is not left unrecorded.
                File.Delete(_pendingPhoto);
            }
            // Redraws the field so the photo count is current.
            ShowField(_currentIndex);
        }
        else if (requestCode == ActivityImageGallery.ActivityImageGalleryActivityCode && resultCode == Result.Ok && data != null)
        {
            var index = data.GetIntExtra("previousIndex", _currentIndex);
            // Empty entries are dropped, so an empty or missing extra gives an empty list.
            // GetFileName strips any directory part.
            var images = (data.GetStringExtra("images") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);
            // Replaces the field's list as a whole, so photos removed in the gallery drop out of
            // the registration.
            _photoValues[_fields[index].FieldSettingGuid] = images.Select(Path.GetFileName).ToList();
            ShowField(index);
        }
    }

    /// <summary>
    /// Stores the values of all fields (photo fields: their file names separated by commas) as a finished collection.
    /// </summary>
    private void Save()
    {
        // One timestamp is shared by the registration and its collection.
        var now = DateTime.Now;
        var registration = new RegistrationDto { MenuGuid = _menuSetting.MenuGuid, CreationDateTime = now };
        // Runs over every field of the menu, not just the shown ones; fields without a holder
        // produce no value.
        foreach (var field in _menuSetting.FieldSettings)
        {
            var value = _textValues.TryGetValue(field.FieldSettingGuid, out var editText) ? editText.Text
                : _photoValues.TryGetValue(field.FieldSettingGuid, out var photos) ? string.Join(",", photos) : null;
            if (value != null)
            {
                registration.FieldValues.Add(new RegistrationFieldValueDto { FieldGuid = field.FieldSettingGuid, Value = value, DisplayValue = value });
            }
        }

        // Each save stores a new collection holding this single registration, marked finished.
        var collection = new RegistrationCollectionDto { MenuGuid = _menuSetting.MenuGuid, Finished = true, CreationDateTime = now };
        collection.Registrations.Add(registration);
        MotoscanApplication.MotoscanInstance.MotoscanRepository.SaveRegistrationCollection(collection);

        // Unlike back, saving keeps the photo files, because the saved values refer to them.
        SetResult(Result.Ok);
        Finish();
    }

    protected override void OnResume()
    {
        base.OnResume();
        // Registered on each resume and unregistered on each pause, so scans reach this screen
        // only while it is in front.
        StartScanner(_zebraBroadcastReceiver, MotorolaScannerBroadcastReceiver.IntentAction, MotorolaScannerBroadcastReceiver.IntentCategory);
        StartScanner(_datalogicScannerBroadcastReceiver, DatalogicBroadcastReceiver.IntentAction, DatalogicBroadcastReceiver.IntentCategory);
        StartScanner(_cipherlabScannerBroadcastReceiver, CipherlabScannerBroadcastReceiver.IntentAction, CipherlabScannerBroadcastReceiver.IntentCategory);
        StartScanner(_honeywellScannerBroadcastReceiver, HoneywellBroadcastReceiver.IntentAction, HoneywellBroadcastReceiver.IntentCategory);
        _zebraBroadcastReceiver.ScanDataReceived += OnScanDataReceived;
        _datalogicScannerBroadcastReceiver.ScanDataReceived += OnScanDataReceived;
        _cipherlabScannerBroadcastReceiver.ScanDataReceived += OnScanDataReceived;
        _honeywellScannerBroadcastReceiver.ScanDataReceived += OnScanDataReceived;
    }

    protected override void OnPause()
    {
        base.OnPause();
        // Unsubscribing here matches the subscriptions in OnResume. Without it, every resume would
        // add another handler and one scan would be handled several times.
        _zebraBroadcastReceiver.ScanDataReceived -= OnScanDataReceived;
        _datalogicScannerBroadcastReceiver.ScanDataReceived -= OnScanDataReceived;
        _cipherlabScannerBroadcastReceiver.ScanDataReceived -= OnScanDataReceived;
        _honeywellScannerBroadcastReceiver.ScanDataReceived -= OnScanDataReceived;
        UnregisterReceiver(_zebraBroadcastReceiver);
        UnregisterReceiver(_datalogicScannerBroadcastReceiver);
        UnregisterReceiver(_cipherlabScannerBroadcastReceiver);
        UnregisterReceiver(_honeywellScannerBroadcastReceiver);
    }

    private void StartScanner(BroadcastReceiver receiver, string action, string category)
    {
        // A broadcast must carry both the action and the category to reach the receiver.
        var intentFilter = new IntentFilter(action);
        intentFilter.AddCategory(category);
        RegisterReceiver(receiver, intentFilter);
    }

    public override void OnUserInteraction()
    {
        // Any touch or key resets the application's logout timer.
        MotoscanApplication.MotoscanInstance.ResetLogoutTimer();
    }

    public override bool OnOptionsItemSelected(IMenuItem item)
    {
        if (item.ItemId == Android.Resource.Id.Home)
        {
            // The toolbar's up arrow goes through OnBackPressed, so it also deletes this
            // registration's photos.
            OnBackPressed();
            return true;
        }
        return base.OnOptionsItemSelected(item);
    }

    /// <summary>
    /// Leaves without saving: the photos taken for this registration are deleted.
    /// </summary>
    public override void OnBackPressed()
    {
        // Passes the *.jpg pattern and this instance's prefix, the prefix every photo name of this
        // registration starts with.
        PhotoDirectoryCleaner.CleanUpLostPhotos(MotoscanApplication.MotoscanInstance.Folders.PhotoDirectory, "*.jpg", _photoPrefix);
        SetResult(Result.Canceled);
        Finish();
    }
}
