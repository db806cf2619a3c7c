using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AndroidDevice;
using Motoscan;
using TalsaVio.ADF;
using Xunit;

/// <summary>The registration screen of the demo menu "Goods receipt" (serial number with an ADF rule, quantity, read-only location, photo) on the device.</summary>
[Collection("App")]
public class RegistrationTests : IDisposable
{
    /// <summary>
    /// An image from the default configuration's assets, fed to the camera command as the captured
    /// photo.
    /// </summary>
    static readonly string Picture = Path.Combine(AppContext.BaseDirectory, "Assets", "defaultConfiguration", "MenuIcon", "receive.png");
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets a fresh, uniquely named data
    /// folder.
    /// </summary>
    readonly string _data = Directory.CreateTempSubdirectory("cylario-registration-").FullName;
    readonly Device _device = new();

    public void Dispose()
    {
        _device.Dispose();
        // The folder is deleted with all its contents after the device is disposed.
        Directory.Delete(_data, true);
    }

    /// <summary>Starts the app, accepts the EULA and identifies as 1001.</summary>
    void OpenMainMenu()
    {
        _device.Start(_data);
        // The order matters: the positive button closes the EULA dialog, and only then can the
        // identification field be typed into and confirmed.
        _device.Run("button positive");
        _device.Run("type appCompatEditText1 1001");
        _device.Run("tap btnOk");
    }

    string OpenGoodsReceipt()
    {
        OpenMainMenu();
        // Position 0 is the first main-menu entry, the Goods receipt menu.
        return _device.Run("tap motoscan_mainmenu_recyclerview 0");
    }

    string TakePhoto()
    {
        _device.Run("tap registration_take_photo");
        return _device.Run("camera " + Picture);
    }

    [Fact]
    public void ValuesTypedScannedAndPhotographedAreSavedAsFinishedRegistration()
    {
        Assert.Contains("registration_field_title: \"Serial number\"", OpenGoodsReceipt());
        // Scanning "SN12345" shows "12345" in the field, so the field's ADF rule dropped the "SN"
        // before the value was filled in.
        Assert.Contains("registration_field_value: edit \"12345\"", _device.Run("scan SN12345"));
        _device.Run("enter registration_field_value");
        _device.Run("type registration_field_value 7");
        // With the serial confirmed and 7 typed as quantity, two taps move past the quantity and
        // the read-only location to the photo step.
        _device.Run("tap registration_next");
        _device.Run("tap registration_next");
        // "1 / 3" means one photo taken out of three allowed.
        Assert.Contains("registration_photo_count: \"1 / 3\"", TakePhoto());
        Assert.Contains("activity: MainActivity", _device.Run("tap registration_save"));

        // Assert.Single fails unless exactly one finished, not-uploaded collection holding exactly
        // one registration exists.
        var collection = Assert.Single(MotoscanApplication.MotoscanInstance.MotoscanRepository.GetAllRegistrationCollectionFinishedAndNotUploaded());
        var values = Assert.Single(collection.Registrations).FieldValues.Select(v => v.Value).ToArray();
        // The first three values are serial, quantity and the location default. The fourth is the
        // photo's file name, which must exist under files/photos.
        Assert.Equal(new[] { "12345", "7", "Dock 1" }, values.Take(3));
        Assert.True(File.Exists(Path.Combine(_data, "files", "photos", values[3])));
    }

    [Fact]
    public void GalleryOpensAPhotoAndDeleteRemovesFileAndEntry()
    {
        OpenGoodsReceipt();
        // Three taps pass serial, quantity and location with nothing entered, to reach the photo
        // step.
        for (var i = 0; i < 3; i++) _device.Run("tap registration_next");
        TakePhoto();
        TakePhoto();
        Assert.Contains("recyclerView: list of 2", _device.Run("tap registration_gallery"));
        // The pattern captures the token after "image", which is the photo's file name.
        var photo = Regex.Match(_device.Run("tap recyclerView 0"), @"ShowImageView: image (\S+)").Groups[1].Value;
        Assert.True(File.Exists(Path.Combine(_data, "files", "photos", photo)));

        // Cancelling on the shown image deletes that photo: the list drops to 1 and the file is
        // gone.
        Assert.Contains("recyclerView: list of 1", _device.Run("tap showImageCancelBtn"));
        Assert.False(File.Exists(Path.Combine(_data, "files", "photos", photo)));
        Assert.Contains("registration_photo_count: \"1 / 3\"", _device.Run("back"));
    }

    [Fact]
    public void ReadOnlyFieldKeepsItsDefaultValue()
    {
        OpenGoodsReceipt();
        _device.Run("tap registration_next");
        Assert.Contains("registration_field_value: edit \"Dock 1\"", _device.Run("tap registration_next"));
        // Typing "Dock 9" into the read-only field leaves "Dock 1" on screen.
        Assert.Contains("registration_field_value: edit \"Dock 1\"", _device.Run("type registration_field_value Dock 9"));
    }

    [Fact]
    public void ScanMissingTheRuleCriteriaIsRefused()
    {
        OpenGoodsReceipt();
        // "XY12345" lacks what the rule's criteria need, so the field stays empty and the refusal
        // message is shown.
        var screen = _device.Run("scan XY12345");
        Assert.Contains("registration_field_value: edit \"\"", screen);
        Assert.Contains("message: \"The barcode does not fit this field\"", screen);
    }

    [Fact]
    public void ForcedUpdateShowsTheDialogInsteadOfARegistration()
    {
        OpenMainMenu();
        // The flags are set only after the main menu is open, so the update check takes effect
        // when the menu entry is tapped.
        MotoscanApplication.MotoscanInstance.ApplicationInformation.UpdateAvailable = true;
        MotoscanApplication.MotoscanInstance.ApplicationInformation.ForceUpdate = true;

        var screen = _device.Run("tap motoscan_mainmenu_recyclerview 0");
        Assert.Contains("activity: MainActivity", screen);
        Assert.Contains("dialog: \"Update available\"", screen);
    }

    /// <summary>Each scan starts from the scanned value: the modifications of an earlier run do not pile up.</summary>
    [Fact]
    public void RuleModificationsDoNotPileUpOverScans()
    {
        // ReplaceString turns "A" into "AB" and SendRemaining returns the result. If the second
        // run started from the first run's output, it would return "ABB" instead of "AB".
        var rule = new ADFRuleManager(new Criteria());
        rule.AddAction(new ReplaceString("A", "AB"));
        rule.AddAction(new SendRemaining());
        Assert.Equal("AB", rule.Execute("", "A").ReturnData);
        Assert.Equal("AB", rule.Execute("", "A").ReturnData);
    }
}
