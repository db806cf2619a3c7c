/*
 * Runs the app's start path on a simulated device against a fresh temporary data folder: the EULA
 * dialog, the identification screen backed by the demo lookup database, the main menu, the message
 * center and the about screen. Each test drives the device with text commands such as "tap",
 * "type" or "button" and checks the textual screen dump each command returns. Some tests also
 * reach into the running app through MotoscanApplication.MotoscanInstance to change settings or
 * read the session identifier. Tests that start a second Device on the same folder check what the
 * app keeps between starts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Text;
using Android.Text.Style;
using Android.Widget;
using AndroidDevice;
using Cylario.Repositories;
using Cylario.Services;
using Motoscan;
using TalsaVio.Settings.Gateway;
using Xunit;

/// <summary>The start (EULA, identification screen with the demo lookup database, main menu), the message center and the about screen on the device.</summary>
[Collection("App")]
public class StartTests : IDisposable
{
    /// <summary>
    /// Each test gets its own data folder, so the EULA acceptance and identification stored by one
    /// test cannot reach another.
    /// </summary>
    readonly string _data = Directory.CreateTempSubdirectory("cylario-start-").FullName;
    readonly Device _device = new();

    public void Dispose()
    {
        // The device is disposed before the folder it started the app on is removed.
        _device.Dispose();
        Directory.Delete(_data, true);
    }

    /// <summary>
    /// Reads the identifier of the running app instance; the tests expect an empty string while
    /// nobody is identified.
    /// </summary>
    static string SessionIdentification => MotoscanApplication.MotoscanInstance.ApplicationInformation.SessionIdentification;

    /// <summary>Starts the app, accepts the EULA and identifies as the demo user 1001.</summary>
    string OpenMainMenu()
    {
        // 1001 is the identifier the demo lookup database knows, so the OK tap leads to the main
        // menu.
        _device.Start(_data);
        _device.Run("button positive");
        _device.Run("type appCompatEditText1 1001");
        return _device.Run("tap btnOk");
    }

    [Fact]
    public void FirstStartShowsTheEulaThenTheIdentificationThenTheDemoMenus()
    {
        var screen = _device.Start(_data);
        Assert.Contains("dialog: \"License agreement\"", screen);
        Assert.DoesNotContain("ActivityIdentificationScreen", screen);
        // Accepting the EULA is what opens the identification screen; before it, the screen dump
        // holds no identification activity.
        Assert.Contains("activity: ActivityIdentificationScreen", _device.Run("button positive"));
        _device.Run("type appCompatEditText1 1001");
        screen = _device.Run("tap btnOk");
        Assert.Contains("activity: MainActivity", screen);
        // The demo configuration has exactly three menus, each checked by its title below.
        Assert.Contains("list of 3", screen);
        foreach (var menu in new[] { "Goods receipt", "Inventory", "Damage report" })
            Assert.Contains("mainmenu_item_title: \"" + menu + "\"", screen);

        // A second device started on the same data folder shows that the EULA acceptance was
        // stored: the restart goes straight to identification.
        using var restarted = new Device();
        screen = restarted.Start(_data);
        Assert.DoesNotContain("License agreement", screen);
        Assert.Contains("activity: ActivityIdentificationScreen", screen);
    }

    [Fact]
    public void RejectingTheEulaClosesTheApp()
    {
        _device.Start(_data);
        // Rejecting stores nothing, so the next start on the same folder asks for the EULA again.
        Assert.Contains("(app closed)", _device.Run("button negative"));
        using var restarted = new Device();
        Assert.Contains("dialog: \"License agreement\"", restarted.Start(_data));
    }

    [Fact]
    public void IdentifierIsCheckedStoredAndAskedAgainAfterTheLogoutTimeout()
    {
        _device.Start(_data);
        _device.Run("button positive");
        // Sets the private logout timeout to 500 ms through reflection so that the timeout passes
        // within the test instead of after the configured time.
        typeof(Motoscan.Preferences.Motoscan).GetField("_logOutMilliseconds", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(MotoscanApplication.MotoscanInstance, 500);
        // Typing a known identifier shows its display name before any confirmation.
        Assert.Contains("textView3: \"Demo user\"", _device.Run("type appCompatEditText1 1001"));
        // Pressing enter in the field confirms like the OK button does.
        Assert.Contains("activity: MainActivity", _device.Run("enter appCompatEditText1"));
        Assert.Equal("1001", SessionIdentification);

        string screen;
        // Polls the screen every 50 ms for up to 5 seconds until the logout returns to
        // identification; the assertion below fails if it never does.
        var waited = Stopwatch.StartNew();
        while (!(screen = _device.Screen()).Contains("ActivityIdentificationScreen") && waited.Elapsed < TimeSpan.FromSeconds(5)) Thread.Sleep(50);
        Assert.Contains("activity: ActivityIdentificationScreen", screen);
        // A scan of a known identifier fills the field and offers the OK button instead of
        // identifying directly.
        Assert.Contains("btnOk: button \"OK\"", _device.Run("scan 1002"));
        Assert.Contains("activity: MainActivity", _device.Run("tap btnOk"));
        Assert.Equal("1002", SessionIdentification);
    }

    [Fact]
    public void UnknownIdentifierGetsNoOkButton()
    {
        _device.Start(_data);
        _device.Run("button positive");
        var screen = _device.Run("type appCompatEditText1 9999");
        // For an unknown identifier neither the OK button nor the two text views for name and
        // message appear.
        foreach (var hidden in new[] { "btnOk", "textView3", "textView4" })
            Assert.DoesNotContain(hidden, screen);
        Assert.Contains("activity: ActivityIdentificationScreen", _device.Run("enter appCompatEditText1"));
        Assert.Equal("", SessionIdentification);
    }

    [Fact]
    public async Task UnsynchronizedDataBlocksAnotherIdentification()
    {
        _device.Start(_data);
        _device.Run("button positive");
        var menu = MotoscanApplication.MotoscanInstance.SettingManager.MenuSettings.First().MenuGuid;
        // A finished collection that was never uploaded is what makes the app try to synchronize
        // before accepting another identification.
        MotoscanApplication.MotoscanInstance.MotoscanRepository.SaveRegistrationCollection(new RegistrationCollectionDto { MenuGuid = menu, Finished = true });
        ((FTPGatewaySetting)MotoscanApplication.MotoscanInstance.SettingManager.UploadGatewaySetting).Port = 1; // no FTP server there
        _device.Run("type appCompatEditText1 1001");
        // The tap runs on a pool thread because it does not return until the failed upload attempt
        // ends.
        var tap = Task.Run(() => _device.Run("tap btnOk"));
        Thread.Sleep(500); // the tap waits for the upload
        using var answered = new ManualResetEventSlim();
        // Posting to the main looper and waiting up to one second shows the UI thread is not
        // blocked while the upload is attempted.
        new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(answered.Set);
        Assert.True(answered.Wait(1000)); // meanwhile the screen keeps answering
        var screen = await tap;
        Assert.Contains("activity: ActivityIdentificationScreen", screen);
        Assert.Contains("textView4: \"You have unsynchronized data. Please try again.\"", screen);
        Assert.Equal("", SessionIdentification);
    }

    [Fact]
    public void MessageCenterListsNewestFirstClearsTheBadgeAndShowsAMessageAddedWhileOpen()
    {
        OpenMainMenu();
        var center = new MessageCenter(Application.Context, MotoscanApplication.MotoscanInstance.MessageCenterRepository);
        center.AddMessage("upload", "upload failed", MessageLevel.Error);
        center.AddMessage("sync", "2 registrations uploaded", MessageLevel.Information);
        // Two new messages make the drawer badge draw the count "2".
        Assert.Contains("draws \"2\"", _device.Screen());

        var screen = _device.Run("menu home");
        Assert.Contains("idRecycerView: list of 2", screen);
        // InRange with lower bound 0 requires the newer "Sync" header to be present and to come
        // before "Upload"; a missing "Upload" gives -1 and fails the check.
        Assert.InRange(screen.IndexOf("text_view_header: \"Sync\""), 0, screen.IndexOf("text_view_header: \"Upload\""));
        Assert.Contains("itemImage: image baseline_sms_24", screen);
        Assert.Contains("itemImage: image baseline_report_problem_24", screen);
        // The date is followed by a space, so the time is shown after it.
        Assert.Contains("text_view_upload_date: \"" + DateTime.Now.ToShortDateString() + " ", screen);
        // Leaving the message center marks the messages seen and the badge no longer draws.
        Assert.DoesNotContain("draws", _device.Run("back"));

        _device.Run("menu action_message_center");
        // Added while the message center is open, the message shows without reopening it and goes
        // to the top.
        center.AddMessage("download", "new lookup database", MessageLevel.Warning);
        screen = _device.Screen();
        Assert.Contains("idRecycerView: list of 3", screen);
        Assert.InRange(screen.IndexOf("text_view_header: \"Download\""), 0, screen.IndexOf("text_view_header: \"Sync\""));
        // A message with an empty title is still listed.
        center.AddMessage("", "no title", MessageLevel.Information);
        Assert.Contains("idRecycerView: list of 4", _device.Screen());
    }

    [Fact]
    public void AboutShowsLinksWithoutUnderlineTheEulaAndTheLicences()
    {
        OpenMainMenu();
        Assert.Contains("activity: AboutActivity", _device.Run("menu action_about"));
        foreach (var id in new[] { "textViewLink", "textViewLink1" })
        {
            // The link texts are spannable, so their URL spans can be read directly from the view.
            var text = (SpannableString)((TextView)_device.Find(id)).TextFormatted;
            var links = text.GetSpans(0, text.Length(), Java.Lang.Class.FromType(typeof(URLSpan)));
            Assert.NotEmpty(links);
            foreach (URLSpan link in links)
            {
                var paint = new TextPaint();
                // Applying a span's draw state to a fresh paint shows whether it would underline.
                link.UpdateDrawState(paint);
                Assert.False(paint.UnderlineText);
            }
        }
        var screen = _device.Run("tap textViewUserDefinedEulaLink");
        Assert.Contains("dialog: \"License agreement\"", screen);
        // Opened from the about screen, the EULA only needs confirming and offers no reject
        // button.
        Assert.DoesNotContain("Reject", screen);
        _device.Run("button positive");
        Assert.Contains("licences_webview: web \"Open source components", _device.Run("tap textViewLicenses"));
    }
}
