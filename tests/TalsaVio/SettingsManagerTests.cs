/*
 * Tests SettingsManager saving and loading a device configuration file, with and without a key.
 * Sample builds an Android manager with an FTP upload gateway, a Dropbox database gateway, two
 * standard menus and a picklist menu. Serialize gives the manager's XML, which the tests compare
 * before and after a reload. Loading must reject a wrong key, a changed Key attribute or another
 * OS's general setting type, and must skip unknown gateway and menu types. The factory gives null
 * for Ios and Unknown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TalsaVio.ADF;
using TalsaVio.Settings;
using TalsaVio.Settings.DataLayout;
using TalsaVio.Settings.Field;
using TalsaVio.Settings.FieldDataSources;
using TalsaVio.Settings.Gateway;
using TalsaVio.Settings.General;
using TalsaVio.Settings.Menu;
using TalsaVio.XML;
using Xunit;

public class SettingsManagerTests
{
    [Theory]
    [InlineData("")]
    [InlineData("000000")]
    public void SavedConfigurationLoadsBackEqual(string key)
    {
        var saved = Sample();
        var file = Path.GetTempFileName();
        try
        {
            saved.SaveConfigFile(file, key, false);
            var loaded = SettingsManagerFactory.GetSettingsManager(SettingsManager.DeviceOs.Android);
            loaded.LoadDeviceConfig(file, key);

            Assert.True(loaded.Validated);
            // With an empty key the file is plain XML holding the Device element; with a key no
            // "<Device" text appears.
            Assert.Equal(key == "", File.ReadAllText(file).Contains("<Device"));
            // Comparing the serialized XML checks every setting at once, not only the few read
            // below.
            Assert.Equal(Serialize(saved, key), Serialize(loaded, key));
            // The same classes come back: upload first, then database, then the menus in saved
            // order.
            Assert.Equal("FTPGatewaySetting DropboxGatewaySetting StandardMenuSetting StandardMenuSetting PicklistMenuSetting",
                string.Join(" ", new[] { loaded.UploadGatewaySetting.GetClassName, loaded.DatabaseGatewaySetting.GetClassName }
                    .Concat(loaded.MenuSettings.Select(m => m.GetClassName))));
            var text = (TextFieldSetting)loaded.MenuSettings[0].FieldSettings[0];
            // The ADF rule and the database data source of the first field survive the reload.
            Assert.Equal("]C1", text.AdfRulesList.Single().Criteria.AimCodeIdentifiers.Single());
            Assert.Equal("select 1", ((FieldDbDatasourceSetting)text.FieldDatasourceSetting).Query);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Theory]
    [InlineData("000000", "111111", "", "")]
    [InlineData("", "", " Key=\"", " Key=\"x")]
    [InlineData("", "", "type=\"Android\"", "type=\"Ios\"")]
    public void WrongKeyForeignKeyOrUnknownGeneralTypeIsNotValidated(string key, string loadKey, string find, string replace)
    {
        var file = Path.GetTempFileName();
        try
        {
            Sample().SaveConfigFile(file, key, false);
            if (find != "")
                File.WriteAllText(file, File.ReadAllText(file).Replace(find, replace));
            var loaded = SettingsManagerFactory.GetSettingsManager(SettingsManager.DeviceOs.Android);
            loaded.LoadDeviceConfig(file, loadKey);

            // A rejected file leaves the manager not validated, with no menus and no gateways.
            Assert.False(loaded.Validated);
            Assert.Empty(loaded.MenuSettings);
            Assert.False(loaded.HasGatewaySettings);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void UnknownGatewayAndMenuTypesAreSkipped()
    {
        var file = Path.GetTempFileName();
        try
        {
            // Sample's plain XML with the Dropbox gateway's deviceos and the picklist menu's type
            // renamed to values the test expects to be skipped.
            File.WriteAllText(file, Serialize(Sample(), "")
                .Replace("deviceos=\"dropboxgateway\"", "deviceos=\"mailgateway\"").Replace("\"PicklistMenu\"", "\"CounterMenu\""));
            var loaded = SettingsManagerFactory.GetSettingsManager(SettingsManager.DeviceOs.Android);
            loaded.LoadDeviceConfig(file, "");

            Assert.True(loaded.Validated);
            // Loading still validates, keeping one gateway and the two standard menus.
            Assert.Equal(1, loaded.GatewaySettingsCount);
            Assert.Equal(new[] { "M1", "M2" }, loaded.MenuSettings.Select(m => m.Identifier));
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void ADatabaseGatewaySetFirstKeepsItsPlaceWhenTheUploadGatewayFollows()
    {
        var manager = SettingsManagerFactory.GetSettingsManager(SettingsManager.DeviceOs.Android);
        var database = new DropboxGatewaySetting();
        var upload = new FTPGatewaySetting();
        // The database gateway is set before any upload gateway exists; setting the upload one
        // afterwards must not move or replace it.
        manager.DatabaseGatewaySetting = database;
        Assert.Same(database, manager.DatabaseGatewaySetting);
        manager.UploadGatewaySetting = upload;

        Assert.Equal((upload, database), (manager.UploadGatewaySetting, manager.DatabaseGatewaySetting));
    }

    [Fact]
    public void FactoryGivesTheManagerOfEachDeviceOs()
    {
        Assert.Null(SettingsManagerFactory.GetSettingsManager(SettingsManager.DeviceOs.Ios));
        Assert.Null(SettingsManagerFactory.GetSettingsManager(SettingsManager.DeviceOs.Unknown));
        Assert.IsType<GeneralAndroidSetting>(SettingsManagerFactory.GetSettingsManager(SettingsManager.DeviceOs.Android).GeneralSetting);

        var saved = SettingsManagerFactory.GetSettingsManager(SettingsManager.DeviceOs.WindowsMobile);
        // A Windows Mobile configuration with a WMDC upload gateway and one layout column, saved
        // with a key and read back.
        var wmdc = new WMDCGatewaySetting { FileRootDirectory = "/root", UseIdentifierSubdirectories = true, SyncTimeOnDocking = false };
        wmdc.FileNameLayout.Add(new DelimiterColumnSetting { Delimiter = "_" });
        saved.UploadGatewaySetting = wmdc;
        ((GeneralWindowsMobileSetting)saved.GeneralSetting).DecimalSeperator = ',';
        var file = Path.GetTempFileName();
        try
        {
            saved.SaveConfigFile(file, "000000", false);
            var loaded = SettingsManagerFactory.GetSettingsManager(SettingsManager.DeviceOs.WindowsMobile);
            loaded.LoadDeviceConfig(file, "000000");

            Assert.Equal(SettingsManager.DeviceOs.WindowsMobile, loaded.OperatingSystem);
            Assert.True(loaded.Validated);
            Assert.IsType<WMDCGatewaySetting>(loaded.UploadGatewaySetting);
            // Both sides are serialized with an empty key for the comparison.
            Assert.Equal(Serialize(saved, ""), Serialize(loaded, ""));
        }
        finally
        {
            File.Delete(file);
        }
    }

    internal static SettingsManager Sample()
    {
        var manager = SettingsManagerFactory.GetSettingsManager(SettingsManager.DeviceOs.Android);
        manager.GeneralSetting = new GeneralAndroidSetting
        {
            ApplicationTitle = "Demo", ConfigDescription = "demo", ConfigRevision = 3, DecimalSeperator = ',',
            BarcodeContainsAIMSymbology = true, KeyboardWedgeScannerPrefix = "\\t"
        };
        // This one list is used both by the FTP file name layout and by the text layout of M1.
        var columns = new List<ILayoutColumnSetting>
        {
            new CreationDateTimeColumnSetting { DateFormat = "yyyyMMdd", UniversalTime = true },
            new DateTimeNowColumnSetting { DateFormat = "HHmm" }, new DelimiterColumnSetting { Delimiter = ";" },
            new DeviceIdentifierColumnSetting(), new FieldColumnSetting { FieldGuid = "f1" },
            new MenuIdentifierColumnSetting { MenuIdentifer = "M1" }, new StaticTextColumnSetting { Text = ".csv" },
        };
        manager.UploadGatewaySetting = new FTPGatewaySetting
        {
            Name = "ftp", Host = "127.0.0.1", Port = 2121, User = "u", Password = "p", SFTPEnabled = true,
            FileNameLayout = columns
        };
        manager.DatabaseGatewaySetting = new DropboxGatewaySetting
            { Name = "dbx", AccessTokenV2 = "token", Directory = "/d", FileNameLayout = { new StaticTextColumnSetting { Text = "x" } } };
        var rule = new ADFRuleManager(new Criteria(new List<string> { "]C1" }) { StartsWith = "01" });
        rule.AddAction(new SendRemaining());
        var text = new TextFieldSetting
        {
            FieldSettingGuid = "f1", FieldTitle = "Code", MenuPageId = "p1", MaxLength = 20, AllowToBeEmpty = false,
            AdfRulesList = { rule }, BindedFieldSettingsGuids = { "f2" }, InsertBarcodesByGS1ApplicationIdentifierList = { "01" },
            FieldDatasourceSetting = new FieldDbDatasourceSetting { Description = "db", Query = "select 1" }
        };
        var photo = new PhotoFieldSetting { FieldSettingGuid = "f2", FieldTitle = "Photo", MaximumPictureCount = 4, IsKeyField = true };
        manager.MenuSettings.Add(new StandardMenuSetting
        {
            Identifier = "M1", MenuTitle = "Receive", ConfirmToFinishRegistration = true, FieldSettings = { text, photo },
            LayoutSetting = new TextDataLayoutSetting { AppendTextQualificationToText = true, DataLayoutColumns = columns },
            MenuGraphicSetting = new MenuGraphicAndroidSetting { MenuHdpi = "receive.png" }
        });
        manager.MenuSettings.Add(new StandardMenuSetting { Identifier = "M2", LayoutSetting = new JsonDataLayoutSetting() });
        manager.MenuSettings.Add(new PicklistMenuSetting { Identifier = "P1", MenuTitle = "Pick" });
        return manager;
    }

    /// <summary>
    /// Writes the XML through a UTF-8 StringWriterWithEncoding, passing the key on to
    /// SerializeToXml.
    /// </summary>
    internal static string Serialize(SettingsManager manager, string key)
        => manager.SerializeToXml(new StringWriterWithEncoding(Encoding.UTF8), key);
}
