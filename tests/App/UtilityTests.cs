/*
 * Tests the app's helper classes one at a time, without the simulated device screens: hashing,
 * encryption and URL-safe Base64, file and string helpers, the background photo cleaner, thumbnail
 * scaling, device checks, view helpers, custom edit texts and the HTTP message handler. Most tests
 * build their own objects and check results directly; some use the simulated platform's
 * bookkeeping, such as recorded external activity requests or the texts a canvas has drawn. The
 * class belongs to the "App" collection, which turns off parallel runs, because it touches shared
 * static platform state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Views.InputMethods;
using AndroidX.AppCompat.App;
using com.velvimex.motoscan.customWidgets;
using Cylario.Utilities;
using Motoscan.Services.DataSyncService;
using NLog;
using TalsaVio.Security.Cryptography;
using Xunit;

/// <summary>
/// Shares the "App" collection so it never runs alongside the tests that hold the app's static
/// instance.
/// </summary>
[Collection("App")]
public class UtilityTests
{
    [Fact]
    public void EncryptionHelperHashesEncryptsAndEncodes()
    {
        var helper = new EncryptionHelper();

        // MD5 comes back as uppercase hex and SHA-256 as lowercase hex.
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", helper.CalculateMd5Hash("abc"));
        Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", helper.CalculateSha256("abc"));
        // AES under the first 16 characters of the key's MD5 hash
        var encrypted = helper.EncryptText("Grüße 123", "secret");
        // Equality with a direct AESHelper call also shows that the same text and key encrypt to
        // the same string.
        Assert.Equal(new AESHelper().EncryptString("Grüße 123", helper.CalculateMd5Hash("secret").Substring(0, 16)), encrypted);
        Assert.Equal("Grüße 123", helper.DecryptText(encrypted, "secret"));
        // "ab?" is three bytes, so Base64 gives the four characters "YWI/" with no padding; '/'
        // becomes '_' and the padding count "0" is appended.
        Assert.Equal("YWI_0", helper.Base64ForUrlEncode("ab?"));
        Assert.Equal("ab?", helper.Base64ForUrlDecode("YWI_0"));
        // The two bytes give "+/8=" in Base64; '+' becomes '-', '/' becomes '_', and the one
        // dropped '=' is counted as "1".
        Assert.Equal("-_81", helper.UrlTokenEncode(new byte[] { 0xFB, 0xFF }));
        Assert.Equal(new byte[] { 0xFB, 0xFF }, helper.UrlTokenDecode("-_81"));
        Assert.Equal("ab?", helper.Base64Decode(helper.Base64Encode("ab?")));
        // The flag chooses lowercase when true and uppercase when false; the length is the first
        // argument.
        Assert.Matches("^[a-z]{12}$", helper.RandomString(12, true));
        Assert.Matches("^[A-Z]{8}$", helper.RandomString(8, false));
        Assert.NotEqual(helper.RandomString(12, false), helper.RandomString(12, false));
    }

    [Fact]
    public void EncryptionHelperEdgeCases()
    {
        var helper = new EncryptionHelper();

        // no key leaves the text as it is
        Assert.Equal("plain", helper.EncryptText("plain", ""));
        Assert.Equal("plain", helper.DecryptText("plain", ""));
        // a token's last character counts its padding: no digit gives null, a wrong count is no Base64
        Assert.Null(helper.UrlTokenDecode("YWI_x"));
        // A count of 2 puts two '=' after four characters, and six characters are no valid Base64
        // length.
        Assert.Throws<FormatException>(() => helper.UrlTokenDecode("YWI_2"));
        Assert.Empty(helper.UrlTokenDecode(""));
        Assert.Equal("", helper.UrlTokenEncode(new byte[0]));
        Assert.Throws<ArgumentNullException>(() => helper.UrlTokenEncode(null));
    }

    [Fact]
    public void FileStringPhotoAndThumbnailUtilities()
    {
        var folder = Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cylario-utils-" + Guid.NewGuid().ToString("N"))).FullName;
        try
        {
            var photo = System.IO.Path.Combine(folder, "photo.jpg");
            // A name that does not exist yet comes back unchanged unless addToSrc forces the
            // counter.
            Assert.Equal(photo, FileUtils.GetIncrementedFileNameIfExist(photo));
            Assert.Equal(System.IO.Path.Combine(folder, "photo(1).jpg"), FileUtils.GetIncrementedFileNameIfExist(photo, addToSrc: true));
            File.WriteAllText(photo, "");
            File.WriteAllText(System.IO.Path.Combine(folder, "photo(1).jpg"), "");
            // With "photo.jpg" and "photo(1).jpg" present, the counter goes on to 2.
            Assert.Equal(System.IO.Path.Combine(folder, "photo(2).jpg"), FileUtils.GetIncrementedFileNameIfExist(photo));

            // Only the first "." stays; text without the separator is returned as it is.
            Assert.Equal("1.234", StringUtils.ReplaceExceptFirst("1.2.3.4", ".", ""));
            Assert.Equal("abc", StringUtils.ReplaceExceptFirst("abc", ".", ""));
            // Backslash pairs written out in the text become the real tab, carriage return and
            // line feed characters.
            Assert.Equal("a\tb\r\nc", StringUtils.MakeDoubleBackslashEscape(@"a\tb\r\nc"));

            // lost photos (prefix, any case, any sub folder) are deleted in the background; others stay
            var sub = Directory.CreateDirectory(System.IO.Path.Combine(folder, "menu1")).FullName;
            var lost = new[] { System.IO.Path.Combine(folder, "tmp_1.jpg"), System.IO.Path.Combine(sub, "TMP_2.jpg") };
            foreach (var f in lost) File.WriteAllText(f, "");
            File.WriteAllText(System.IO.Path.Combine(sub, "tmp_3.png"), "");
            // Only files matching both the "*.jpg" pattern and the prefix go, so tmp_3.png stays
            // because of its extension.
            PhotoDirectoryCleaner.CleanUpLostPhotos(folder, "*.jpg", "tmp_");
            // The cleanup runs in the background, so the test waits up to 5 seconds for both lost
            // photos to disappear.
            Assert.True(SpinWait.SpinUntil(() => !lost.Any(File.Exists), 5000));
            Assert.True(File.Exists(photo) && File.Exists(System.IO.Path.Combine(sub, "tmp_3.png")));

            // Only files directly in the folder are deleted; the sub folder keeps tmp_3.png, its
            // one remaining file.
            FileUtils.DeleteFiles(folder);
            Assert.Empty(Directory.GetFiles(folder));
            Assert.Single(Directory.GetFiles(sub));
        }
        finally
        {
            Directory.Delete(folder, true);
        }

        // a thumbnail keeps the side ratio: the longer side gets the size asked for
        foreach (var (width, height, expected) in new[] { (400, 200, "100x50"), (200, 400, "50x100") })
        {
            // Worked case: 400x200 into a 100x100 box scales by one quarter to 100x50, and the
            // portrait case gives 50x100.
            using var jpeg = new MemoryStream();
            Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888).Compress(Bitmap.CompressFormat.Jpeg, 90, jpeg);
            var thumbnail = Thumbnail.ResizeImageAndroid(jpeg.ToArray(), 100, 100, 80);
            // FF D8 is the JPEG start marker, so the thumbnail is JPEG again.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, thumbnail.Take(2));
            var decoded = BitmapFactory.DecodeByteArray(thumbnail, 0, thumbnail.Length);
            Assert.Equal(expected, $"{decoded.Width}x{decoded.Height}");
        }
    }

    [Fact]
    public void DeviceUtilitiesSeeThisMachine()
    {
        var context = Application.Context;
        var activity = new AppCompatActivity();

        // Network availability is expected to match whether any non-loopback interface of this
        // machine is up.
        Assert.Equal(System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                n.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up &&
                n.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback),
            NetworkUtils.IsNetworkAvailable(context));
        Assert.False(RFidUtils.IsRFidScanner());
        var ids = new[] { ViewIdGenerator.GenerateUniqueViewId(), ViewIdGenerator.GenerateUniqueViewId() };
        // The two ids differ and each stays within 1 to 0xFFFFFF.
        Assert.True(ids[0] != ids[1] && ids.All(id => id > 0 && id <= 0xFFFFFF));

        // no Play services here: the store page is opened through the market link instead
        Assert.False(GoogleStore.IsInstalled);
        GoogleStore.OpenApplication(activity);
        // The store intent is recorded as an external request for the calling activity; answering
        // it as canceled closes it.
        var store = ActivityStack.ExternalRequests.Single(r => r.Caller == activity);
        ActivityStack.Answer(store, Result.Canceled, null);
        Assert.Equal("market://details?id=com.velvimex.motoscan", store.Intent.Data.ToString());

        var permissions = new CylarioPermissions();
        Assert.Contains(Android.Manifest.Permission.ReadPhoneState, permissions.PermissionsNeeded);
        Assert.False(permissions.TelephoneRadio);
        Assert.True(permissions.PermissionsGranted);

        // a message that throws does not stop the handler
        var handler = new HandlerWithExceptionHandling(Looper.MainLooper);
        var ran = false;
        // The first post throws and the second still runs; ran is checked right after posting,
        // without waiting.
        handler.Post(() => throw new InvalidOperationException());
        handler.Post(() => ran = true);
        Assert.True(ran);

        // the app's NLog configuration logs to a file; GetLogFile names it
        var logFile = NLogHelper.GetLogFile();
        Assert.EndsWith(System.IO.Path.Combine("logs", "cylario.log"), logFile);
        LogManager.GetLogger("UtilityTests").Info("log file check");
        LogManager.Flush();
        Assert.Contains("log file check", File.ReadAllText(logFile));
        // Removes the log file the check wrote.
        File.Delete(logFile);
    }

    [Fact]
    public void ViewUtilitiesDoWhatTheScreensNeed()
    {
        var activity = new AppCompatActivity();

        var configuration = activity.Resources.Configuration;
        var orientationLock = new ScreenOrientationLock(activity);
        // Lock takes the orientation from the current configuration: portrait here, landscape once
        // the configuration is changed below.
        orientationLock.Lock();
        Assert.Equal(ScreenOrientation.Portrait, activity.RequestedOrientation);
        orientationLock.UnLock();
        // Unlocking leaves the orientation to the system again.
        Assert.Equal(ScreenOrientation.Unspecified, activity.RequestedOrientation);
        configuration.Orientation = Orientation.Landscape;
        try
        {
            orientationLock.Lock();
            Assert.Equal(ScreenOrientation.Landscape, activity.RequestedOrientation);
        }
        finally
        {
            // Resets the configuration to portrait after the landscape check, even if that check
            // fails.
            configuration.Orientation = Orientation.Portrait;
        }

        var swipes = new List<string>();
        var swipe = new SwipeGestureListener();
        swipe.LeftSwipe += (s, e) => swipes.Add("left");
        swipe.RightSwipe += (s, e) => swipes.Add("right");
        // Builds a move event at the given point; only position and velocity matter to the
        // listener.
        MotionEvent At(float x, float y) => MotionEvent.Obtain(0, 0, MotionEventActions.Move, x, y, MetaKeyStates.None);
        // 200 px to the left with 10 px drift at velocity -500 counts as a left swipe; the right
        // swipe mirrors it.
        swipe.OnFling(At(300, 50), At(100, 60), -500, 0);
        swipe.OnFling(At(100, 50), At(300, 40), 500, 0);
        swipe.OnFling(At(300, 50), At(100, 200), -500, 0); // off the path
        swipe.OnFling(At(300, 50), At(100, 50), -100, 0); // too slow
        swipe.OnFling(At(300, 50), At(250, 50), -500, 0); // too short
        Assert.Equal(new[] { "left", "right" }, swipes);

        var text = new SpannableString("see www.example.com");
        text.SetSpan(new URLSpan("http://www.example.com"), 4, 19, 0);
        UrlSpanNoUnderline.RemoveUnderlines(text);
        var link = (URLSpan)text.GetSpans(0, text.Length(), Java.Lang.Class.FromType(typeof(URLSpan))).Single();
        var paint = new TextPaint();
        link.UpdateDrawState(paint);
        // The replacement span keeps the URL and the range and draws without underline.
        Assert.Equal(("http://www.example.com", 4, 19, false), (link.URL, text.GetSpanStart(link), text.GetSpanEnd(link), paint.UnderlineText));

        var message = MessageDialogFragment.NewInstance("Upload", "3 registrations sent");
        message.Show(activity.SupportFragmentManager, "message");
        var dialog = (Android.App.AlertDialog)message.Dialog;
        Assert.Equal(("Upload", "3 registrations sent", true), (dialog.Title, dialog.Message, dialog.IsShowing));
        // The positive button closes the dialog and removes the fragment from the manager.
        dialog.GetButton((int)DialogButtonType.Positive).PerformClick();
        Assert.False(dialog.IsShowing || message.IsAdded);

        var badge = new BadgeDrawerArrowDrawable(activity);
        badge.SetBounds(0, 0, 48, 48);
        badge.setText("3");
        var canvas = new Canvas(Bitmap.CreateBitmap(48, 48, Bitmap.Config.Argb8888));
        badge.Draw(canvas);
        badge.SetEnabled(false);
        // The second draw happens while disabled; the canvas recording only one "3" shows a
        // disabled badge draws no text.
        badge.Draw(canvas);
        Assert.Equal(new[] { "3" }, canvas.Texts);
        // Disabling hides the text without clearing it.
        Assert.Equal("3", (string)badge.getText());
    }

    [Fact]
    public void EditTextsKeepReadOnlyTextAndAlwaysOfferNext()
    {
        var edit = new MotoscanEditText(Application.Context) { Text = "SN1" };
        edit.ReadOnly = true;
        // While read-only, setting Text is ignored and "SN1" stays.
        edit.Text = "typed";
        Assert.Equal("SN1", edit.Text);
        // Subscribing to TextChanged throws while the field is read-only.
        Assert.Throws<Exception>(() => edit.TextChanged += (s, e) => { });
        edit.ReadOnly = false;
        edit.Text = "typed";
        Assert.Equal("typed", edit.Text);

        var next = new MotoscanAlwaysNextButtonText(Application.Context);
        var editorInfo = new EditorInfo { ImeOptions = ImeFlags.NoEnterAction };
        next.OnCreateInputConnection(editorInfo);
        // The NoEnterAction flag is cleared, so ImeOptions end up 0.
        Assert.Equal((ImeFlags)0, editorInfo.ImeOptions);
    }

    [Fact]
    public async Task MessageHandlerSendsDownloadsAsOctetStream()
    {
        // Binding to port 0 picks a free port, which the HTTP listener then uses.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var seen = new List<string>();
        // The server answers exactly two requests and records each path with its content type.
        var server = Task.Run(async () =>
        {
            for (var i = 0; i < 2; i++)
            {
                var request = await listener.GetContextAsync();
                seen.Add(request.Request.Url.AbsolutePath + " " + request.Request.ContentType);
                request.Response.Close();
            }
        });

        // The handler sends the download request as application/octet-stream even though JSON
        // content was given; the list request keeps its JSON type.
        using var client = new HttpClient(new MyAndroidMessageHandler());
        await client.PostAsync($"http://127.0.0.1:{port}/api/files/download", new StringContent("{}", Encoding.UTF8, "application/json"));
        await client.PostAsync($"http://127.0.0.1:{port}/api/files/list", new StringContent("{}", Encoding.UTF8, "application/json"));
        await server;

        Assert.Equal(new[] { "/api/files/download application/octet-stream", "/api/files/list application/json; charset=utf-8" }, seen);
    }
}
