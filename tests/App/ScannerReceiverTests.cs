/*
 * Checks that the four vendor scanner receivers turn each vendor's broadcast into scan events
 * carrying Data, RawData and AimCodeIdentifier. Scanners registers all four on the application
 * context the way the identification screen does, records each event as "receiver data raw aim",
 * and unregisters them on Dispose. The static helpers build intents with each vendor's own extras.
 * The tests cover plain scans and GS1-128 scans, where three receivers strip group separators and
 * set "]C1" while Honeywell passes its data and aimId through. They also cover intents that must
 * produce no scan.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Motoscan.Receivers;
using Xunit;

[Collection("App")]
public class ScannerReceiverTests
{
    /// <summary>
    /// The ASCII group separator, which GS1-128 barcodes use to end a variable-length field.
    /// </summary>
    const string Gs = "\u001d";

    /// <summary>The four scanner receivers registered as the identification screen registers them; each scan is kept with its receiver.</summary>
    sealed class Scanners : IDisposable
    {
        public readonly List<string> Scans = new();
        public readonly DatalogicBroadcastReceiver Datalogic = new();
        public readonly HoneywellBroadcastReceiver Honeywell = new();
        public readonly MotorolaScannerBroadcastReceiver Motorola = new();
        public readonly CipherlabScannerBroadcastReceiver Cipherlab = new();

        public Scanners()
        {
            Datalogic.ScanDataReceived += (s, e) => Add("Datalogic", e);
            Honeywell.ScanDataReceived += (s, e) => Add("Honeywell", e);
            Motorola.ScanDataReceived += (s, e) => Add("Motorola", e);
            Cipherlab.ScanDataReceived += (s, e) => Add("Cipherlab", e);
            Register(Datalogic, DatalogicBroadcastReceiver.IntentAction, DatalogicBroadcastReceiver.IntentCategory);
            Register(Honeywell, HoneywellBroadcastReceiver.IntentAction, null);
            Register(Motorola, MotorolaScannerBroadcastReceiver.IntentAction, MotorolaScannerBroadcastReceiver.IntentCategory);
            Register(Cipherlab, CipherlabScannerBroadcastReceiver.IntentAction, CipherlabScannerBroadcastReceiver.IntentCategory);
        }

        /// <summary>
        /// An empty aim identifier leaves a trailing space, as in "Datalogic ABC123 ABC123 ".
        /// </summary>
        void Add(string receiver, ScannerEventArgs e) => Scans.Add($"{receiver} {e.Data} {e.RawData} {e.AimCodeIdentifier}");

        static void Register(BroadcastReceiver receiver, string action, string category)
        {
            var filter = new IntentFilter(action);
            // Honeywell is registered with an action only; the other three also get their vendor's
            // category in the filter.
            if (category != null) filter.AddCategory(category);
            Application.Context.RegisterReceiver(receiver, filter);
        }

        public void Dispose()
        {
            foreach (BroadcastReceiver r in new BroadcastReceiver[] { Datalogic, Honeywell, Motorola, Cipherlab })
                Application.Context.UnregisterReceiver(r);
        }
    }

    static Intent Datalogic(string data, string type) => new Intent(DatalogicBroadcastReceiver.IntentAction)
        .AddCategory(DatalogicBroadcastReceiver.IntentCategory)
        .PutExtra("com.datalogic.decode.intentwedge.barcode_string", data)
        .PutExtra("com.datalogic.decode.intentwedge.barcode_type", type);

    /// <summary>
    /// The version defaults to 1; a later test sends 0 and expects that broadcast to give no scan.
    /// </summary>
    static Intent Honeywell(string data, string aim, int version = 1) => new Intent(HoneywellBroadcastReceiver.IntentAction)
        .PutExtra("version", version).PutExtra("data", data).PutExtra("aimId", aim);

    static Intent Motorola(string data, string labelType) => new Intent(MotorolaScannerBroadcastReceiver.IntentAction)
        .PutExtra("com.motorolasolutions.emdk.datawedge.data_string", data)
        .PutExtra("com.motorolasolutions.emdk.datawedge.label_type", labelType);

    static Intent Cipherlab(string data, string codeType) => new Intent(CipherlabScannerBroadcastReceiver.IntentAction)
        .PutExtra("Decoder_Data", data).PutExtra("Decoder_CodeType_String", codeType);

    [Fact]
    public void EachVendorsBroadcastBecomesAScan()
    {
        using var scanners = new Scanners();
        var context = Application.Context;

        // The expected "ABC123" in both Data and RawData shows that the trailing CR and LF are
        // removed before either field is filled.
        context.SendBroadcast(Datalogic("ABC123\r\n", "CODE128"));
        context.SendBroadcast(Honeywell("4711", "]E0"));
        context.SendBroadcast(Motorola("SN42", "LABEL-TYPE-CODE128"));
        context.SendBroadcast(Cipherlab("LOC-7", "Code 39"));
        // a Datalogic scanner that sends no barcode type
        context.SendBroadcast(Datalogic("D1", null));

        // For CODE128 and Code 39 only Honeywell has an aim identifier, the "]E0" it was sent. The
        // order matches the send order, so delivery happens within each SendBroadcast call.
        Assert.Equal(new[]
        {
            "Datalogic ABC123 ABC123 ", "Honeywell 4711 4711 ]E0", "Motorola SN42 SN42 ", "Cipherlab LOC-7 LOC-7 ",
            "Datalogic D1 D1 ",
        }, scanners.Scans);
    }

    [Fact]
    public void Gs1128ScansGiveC1AndLoseTheirSeparators()
    {
        using var scanners = new Scanners();
        var context = Application.Context;
        var gs1 = "10LOT1" + Gs + "21SN9";

        // The same GS1 data goes to every vendor, each with its own name for the GS1-128 type.
        context.SendBroadcast(Datalogic(gs1, "GS1-128"));
        context.SendBroadcast(Motorola(gs1, "LABEL-TYPE-EAN128"));
        context.SendBroadcast(Cipherlab(gs1, "GS1-128"));
        context.SendBroadcast(Honeywell(gs1, "]C1"));

        // For Datalogic, Motorola and Cipherlab, Data drops the separator ("10LOT121SN9"), RawData
        // keeps it, and "]C1" comes from the GS1 type. Honeywell keeps the separator in Data and
        // takes "]C1" from its aimId extra.
        Assert.Equal(new[]
        {
            $"Datalogic 10LOT121SN9 {gs1} ]C1", $"Motorola 10LOT121SN9 {gs1} ]C1",
            $"Cipherlab 10LOT121SN9 {gs1} ]C1", $"Honeywell {gs1} {gs1} ]C1",
        }, scanners.Scans);
    }

    [Fact]
    public void ReceiversIgnoreOtherActionsAndEmptyOrOldScans()
    {
        using var scanners = new Scanners();
        var context = Application.Context;

        // what the app itself broadcasts to the scanners reaches no receiver
        context.SendBroadcast(new Intent(MotorolaScannerBroadcastReceiver.SoftScanTrigger)
            .PutExtra(MotorolaScannerBroadcastReceiver.ExtraData, "START_SCANNING"));
        // Any broadcast that claiming the scanner sends must not produce a scan.
        scanners.Honeywell.ClaimScanner(context);
        // a Honeywell scan without version, one without data, and a Datalogic intent without a barcode
        context.SendBroadcast(Honeywell("4711", "]E0", version: 0));
        context.SendBroadcast(Honeywell("", "]E0"));
        context.SendBroadcast(new Intent(DatalogicBroadcastReceiver.IntentAction).AddCategory(DatalogicBroadcastReceiver.IntentCategory));
        // each receiver handed another vendor's intent
        scanners.Datalogic.OnReceive(context, Datalogic("X", "CODE128").SetAction(CipherlabScannerBroadcastReceiver.IntentAction));
        scanners.Honeywell.OnReceive(context, Honeywell("X", "]E0").SetAction(DatalogicBroadcastReceiver.IntentAction));
        scanners.Motorola.OnReceive(context, Motorola("X", "LABEL-TYPE-CODE128").SetAction(HoneywellBroadcastReceiver.IntentAction));
        scanners.Cipherlab.OnReceive(context, Cipherlab("X", "Code 39").SetAction(MotorolaScannerBroadcastReceiver.IntentAction));

        Assert.Empty(scanners.Scans);
    }
}
