#:project ../005_TalsaVio/TalsaVio.csproj
// Loads the device configuration FILE with the KEY given on the command line (the way the app loads it at start) and
// prints its general setting, gateways and menus with their fields. An empty KEY ("") reads a plain configuration.
using TalsaVio.Settings;
using TalsaVio.Settings.Field;

var manager = SettingsManagerFactory.GetSettingsManager(SettingsManager.DeviceOs.Android);
manager.LoadDeviceConfig(args[0], args.Length > 1 ? args[1] : "");
if (!manager.Validated)
{
    Console.WriteLine("Not a configuration for this key.");
    return 1;
}

var general = manager.GeneralSetting;
Console.WriteLine($"{general.GetClassName}: \"{general.ApplicationTitle}\" {general.ConfigDescription} revision {general.ConfigRevision} ({general.ConfigGuid})");
foreach (var gateway in new[] { manager.UploadGatewaySetting, manager.DatabaseGatewaySetting }.Where(g => g != null).Distinct())
    Console.WriteLine($"gateway {gateway.GetClassName} {gateway}");
foreach (var menu in manager.MenuSettings)
{
    Console.WriteLine($"menu {menu.GetClassName} {menu.Identifier} \"{menu.MenuTitle}\" shown: {menu.Show}, layout: {menu.LayoutSetting?.GetType().Name ?? "none"}");
    foreach (var field in menu.FieldSettings)
        Console.WriteLine($"  field {field.GetClassName} \"{field.FieldTitle}\" ({field.FieldSettingGuid})"
            + (field is TextFieldSetting text ? $", {text.AdfRulesList.Count} ADF rule(s), data source: {text.FieldDatasourceSetting?.Description ?? "none"}" : ""));
}
return 0;
