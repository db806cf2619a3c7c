/*
 * Tests the WriteToXml and ReadFromXml pair of each setting class. Write calls WriteToXml through
 * dynamic inside a root element, and RoundTrip reads that element into a new instance of the same
 * class. A setting counts as read back equal when it writes the same XML again. Further tests
 * check values directly, encrypted gateway values under a wrong key, and the defaults read from an
 * empty element.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using TalsaVio.Settings.DataLayout;
using TalsaVio.Settings.Field;
using TalsaVio.Settings.FieldDataSources;
using TalsaVio.Settings.Gateway;
using TalsaVio.Settings.General;
using TalsaVio.Settings.Menu;
using Xunit;

public class SettingsXmlTests
{
    /// <summary>
    /// dynamic lets any setting with a WriteToXml(XmlWriter, string) method be written, whatever
    /// its type.
    /// </summary>
    static string Write(dynamic setting, string key)
    {
        var text = new StringWriter();
        using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
        {
            writer.WriteStartElement("root");
            setting.WriteToXml(writer, key);
            writer.WriteEndElement();
        }
        return text.ToString();
    }

    /// <summary>
    /// Each row is a setting and the key it is written with; the two gateways from Sample use a
    /// key, the rest an empty one.
    /// </summary>
    public static TheoryData<object, string> Settings()
    {
        var manager = SettingsManagerTests.Sample();
        var menu = manager.MenuSettings[0];
        var wmdc = new WMDCGatewaySetting { AppendFixedFileName = false, CheckForConfigurationUpdateName = "new.xml" };
        wmdc.FileNameLayout.Add(new FieldColumnSetting { FieldGuid = "f1" });
        var data = new TheoryData<object, string>
        {
            { manager.GeneralSetting, "" },
            { new GeneralWindowsMobileSetting { ApplicationTitle = "WM", ConfigRevision = 2, DecimalSeperator = ',' }, "" },
            { manager.UploadGatewaySetting, "000000" }, { manager.DatabaseGatewaySetting, "000000" }, { wmdc, "" },
            { menu, "" }, { manager.MenuSettings[2], "" }, { menu.LayoutSetting, "" }, { manager.MenuSettings[1].LayoutSetting, "" },
            { menu.FieldSettings[0], "" }, { menu.FieldSettings[1], "" }, { menu.MenuGraphicSetting, "" },
            { new MenuGraphicWindowsMobileSetting { MenuVgaIcon = "vga.png" }, "" },
            { new StandardMenuPageSetting { PageId = "p1", AutoNextOnOkValidation = true }, "" },
            { new PickListFieldSetting { FieldTitle = "Pick", MenuPageId = "p2" }, "" },
        };
        // Four menu types, each given a title, Show false and a graphic setting, so non-default
        // values are written.
        foreach (var graphicMenu in new IMenuSetting[] { new CloseMenuSetting(), new DeviceIdMenuSetting(), new RecordMenuSetting(), new TimeAndDateMenuSetting() })
        {
            graphicMenu.MenuTitle = "Title";
            graphicMenu.Show = false;
            graphicMenu.MenuGraphicSetting = new MenuGraphicAndroidSetting { MenuLdpi = "l.png" };
            data.Add(graphicMenu, "");
        }
        return data;
    }

    [Theory]
    [MemberData(nameof(Settings))]
    public void WrittenSettingIsReadBackEqual(object setting, string key)
    {
        // Equal XML from both writes means the read gives back everything WriteToXml writes.
        Assert.Equal(Write(setting, key), Write(RoundTrip(setting, key), key));
    }

    [Fact]
    public void NamesGuidsAndKeyedLayoutValuesAreReadBack()
    {
        // Values checked directly, beyond the equal XML of the theory above.
        var wmdc = RoundTrip(new WMDCGatewaySetting { Name = "dock", Description = "cradle" }, "");
        var pick = RoundTrip(new PicklistMenuSetting
        {
            KeyFieldGuids = new() { "k1", "k2" }, QuantityFieldGuid = "q", ScanFieldGuids = new() { "s" }, DocumentTitle = "Order"
        }, "");
        var layout = RoundTrip(new TextDataLayoutSetting { AppendTextQualificationToText = true }, "000000");

        Assert.Equal(("dock", "cradle"), (wmdc.Name, wmdc.Description));
        Assert.Equal(("k1 k2", "q", "s", "Order"), (string.Join(" ", pick.KeyFieldGuids), pick.QuantityFieldGuid,
            string.Join(" ", pick.ScanFieldGuids), pick.DocumentTitle));
        Assert.True(layout.AppendTextQualificationToText);
    }

    /// <summary>A new setting of the same class, read from what the given one writes.</summary>
    static T RoundTrip<T>(T setting, string key)
    {
        var document = new XmlDocument();
        document.LoadXml(Write(setting, key));
        // Activator.CreateInstance needs a public parameterless constructor; FirstChild is the
        // element written inside root.
        dynamic read = Activator.CreateInstance(setting.GetType());
        read.ReadFromXml(document.DocumentElement.FirstChild, key);
        return read;
    }

    [Fact]
    public void EncryptedGatewayValuesNeedTheirKey()
    {
        var ftp = new FTPGatewaySetting { Host = "127.0.0.1", User = "user", Password = "secret" };
        var document = new XmlDocument();
        document.LoadXml(Write(ftp, "000000"));
        var node = document.DocumentElement.FirstChild;
        var read = new FTPGatewaySetting();
        read.ReadFromXml(node, "111111");

        // With key 000000 the password does not appear in the XML while the host stays plain;
        // reading with 111111 gives empty User and Password.
        Assert.DoesNotContain("secret", node.OuterXml);
        Assert.Equal("127.0.0.1", node.SelectSingleNode("host").InnerText);
        Assert.Equal(("", ""), (read.User, read.Password));
    }

    [Fact]
    public void MissingElementsGiveTheDefaults()
    {
        var document = new XmlDocument();
        // An element with only its Type attribute gives the defaults: field shown, empty allowed,
        // MaxLength -1, splitter '~', no data source and no ADF rules.
        document.LoadXml("<field Type='TextFieldSetting'/>");
        var text = new TextFieldSetting();
        text.ReadFromXml(document.DocumentElement, "");

        Assert.Equal((true, true, -1, '~', null), (text.ShowField, text.AllowToBeEmpty, text.MaxLength, text.GS1ApplicationSplitter,
            text.FieldDatasourceSetting));
        Assert.Empty(text.AdfRulesList);
    }
}
