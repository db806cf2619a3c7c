/*
 * Checks that the device-event receiver and the permission-granted receiver turn the app's static
 * Invoke and Send helpers into their typed events. WhileRegistered registers both receivers on the
 * application context, each with a filter for its own action, runs the sending code, and
 * unregisters them again. The first test checks that values arrive. The second records every event
 * as a string in the order it fires. It then checks that each broadcast reaches only its own event
 * with its own values, and that a receiver handed the other receiver's intent raises nothing.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Motoscan.Receivers;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel, which matters here because every test uses
/// the one static Application.Context and its registered receivers.
/// </summary>
[Collection("App")]
public class DeviceBroadcastTests
{
    /// <summary>Registers the device and permission receivers for their actions while the broadcasts are sent.</summary>
    static void WhileRegistered(MotoscanDeviceBroadcastReceiver device, PermissionGrantedBroadcastReceiver permission, Action send)
    {
        var context = Application.Context;
        // Only an intent whose action matches this filter is delivered through SendBroadcast, so
        // each receiver sees only its own broadcasts this way.
        context.RegisterReceiver(device, new IntentFilter(MotoscanDeviceBroadcastReceiver.IntentAction));
        context.RegisterReceiver(permission, new IntentFilter(PermissionGrantedBroadcastReceiver.IntentAction));
        try
        {
            send();
        }
        finally
        {
            // Unregistering in finally means a throwing send leaves no receiver registered to
            // catch broadcasts from later tests.
            context.UnregisterReceiver(device);
            context.UnregisterReceiver(permission);
        }
    }

    [Fact]
    public void ConfigurationChangeAndPermissionGrantReachTheirEvents()
    {
        var device = new MotoscanDeviceBroadcastReceiver();
        var permission = new PermissionGrantedBroadcastReceiver();
        ConfigurationUpdateEventArgs update = null;
        var requestCode = 0;
        device.ConfigurationUpdate += (s, e) => update = e;
        permission.PermissonGranted += (s, e) => requestCode = e.RequestCode;

        // The assertions run after the receivers are unregistered, so they pass only if each
        // broadcast was delivered before its send call returned.
        WhileRegistered(device, permission, () =>
        {
            MotoscanDeviceBroadcastReceiver.InvokeConfigurationChanged(true, true);
            PermissionGrantedBroadcastReceiver.SendPermissionGranted(Application.Context, 42);
        });

        Assert.True(update.NewConfigurationAvailable);
        Assert.True(update.ManualSync);
        Assert.Equal(42, requestCode);
    }

    [Fact]
    public void EachDeviceBroadcastReachesOnlyItsEventWithItsValues()
    {
        var device = new MotoscanDeviceBroadcastReceiver();
        var permission = new PermissionGrantedBroadcastReceiver();
        var seen = new List<string>();
        device.ConfigurationUpdate += (s, e) => seen.Add($"config {e.NewConfigurationAvailable} {e.ManualSync}");
        device.ApplicationUpdate += (s, e) => seen.Add($"update {e.NewUpdateAvailible} {e.ForceUpdate} {e.ManualSync}");
        // The cast is needed to read ManualSync from the arguments of this event and of
        // RunningInDemoMode.
        device.TrialLicenseExired += (s, e) => seen.Add($"trial {((MotoscanEventArgs)e).ManualSync}");
        device.PermissionGranted += (s, e) => seen.Add("granted");
        device.NotEnoughPermissions += (s, e) => seen.Add($"permissions {e.SynchronizeService}");
        device.RunningInDemoMode += (s, e) => seen.Add($"demo {((MotoscanEventArgs)e).ManualSync}");
        device.DebugModeEnabled += (s, e) => seen.Add($"debug {e.Enabled}");
        device.Error += (s, e) => seen.Add($"error {e.ErrorMessage} {e.ManualSync}");
        device.Message += (s, e) => seen.Add($"message {e.Message} {e.ManualSync}");
        permission.PermissonGranted += (s, e) => seen.Add($"request {e.RequestCode}");

        WhileRegistered(device, permission, () =>
        {
            MotoscanDeviceBroadcastReceiver.InvokeConfigurationChanged(false, false);
            MotoscanDeviceBroadcastReceiver.InvokeApplicationUpdate(true, false, true);
            MotoscanDeviceBroadcastReceiver.InvokeTrialExpired(true);
            MotoscanDeviceBroadcastReceiver.InvokePermissionsGranted();
            MotoscanDeviceBroadcastReceiver.InvokeNotEnoughPermissions(true);
            MotoscanDeviceBroadcastReceiver.InvokeRunningInDemoMode(false);
            MotoscanDeviceBroadcastReceiver.InvokeDebugMode(true);
            // The flag comes first and the text second, so the expected entry reads "error disk
            // full True".
            MotoscanDeviceBroadcastReceiver.InvokeError(true, "disk full");
            MotoscanDeviceBroadcastReceiver.InvokeMessage(false, "new menus");
            // each receiver handed the other's intent leaves it alone
            permission.OnReceive(Application.Context, new Intent(MotoscanDeviceBroadcastReceiver.IntentAction).PutExtra("Request_code", 7));
            device.OnReceive(Application.Context, new Intent(PermissionGrantedBroadcastReceiver.IntentAction).PutExtra("action", "debugmode"));
        });

        // The entries follow the send order, and no "request" entry appears, so
        // InvokePermissionsGranted reaches only the device receiver's PermissionGranted event.
        Assert.Equal(new[]
        {
            "config False False", "update True False True", "trial True", "granted", "permissions True",
            "demo False", "debug True", "error disk full True", "message new menus False",
        }, seen);
    }
}
