/*
 * Tests the lookup and reordering extension methods on lists of menu, field and gateway settings.
 * Menus builds three menus, two of whose identifiers differ only by case. Only the first menu has
 * fields: a, p and b, on pages page1, page2 and page1.
 */
using System.Collections.Generic;
using System.Linq;
using TalsaVio.Settings.Field;
using TalsaVio.Settings.Gateway;
using TalsaVio.Settings.Menu;
using Xunit;

public class SettingsLookupTests
{
    static List<IMenuSetting> Menus()
    {
        var photo = new PhotoFieldSetting { FieldSettingGuid = "p", MenuPageId = "page2" };
        return new List<IMenuSetting>
        {
            new StandardMenuSetting { Identifier = "IN", MenuGuid = "g1", FieldSettings =
            {
                new TextFieldSetting { FieldSettingGuid = "a", MenuPageId = "page1" }, photo,
                new TextFieldSetting { FieldSettingGuid = "b", MenuPageId = "page1" },
            } },
            new StandardMenuSetting { Identifier = "in", MenuGuid = "g2" },
            new PicklistMenuSetting { Identifier = "PICK", MenuGuid = "g3" },
        };
    }

    [Fact]
    public void MenusFieldsAndGatewaysAreFoundAndMoved()
    {
        var menus = Menus();
        var fields = menus[0].FieldSettings;

        // Identifier lookup ignores case and returns every match in list order.
        Assert.Equal(new[] { "g1", "g2" }, menus.FindMenuSettingByMenuIdentifier("In").Select(m => m.MenuGuid));
        Assert.Equal(new[] { "p" }, menus.FindAllFieldSettingsByType(typeof(PhotoFieldSetting)).Select(f => f.FieldSettingGuid));
        // Guid lookup ignores case as well.
        Assert.Same(menus[2], menus.FindMenuSettingByGuid("G3"));
        Assert.Same(menus[0], menus.FindMenuSettingByFieldSettingGuid("b"));
        // 3 is the field count of the first menu, the only one with fields.
        Assert.Equal(3, menus.MaxFieldCount());
        Assert.Same(fields[1], fields.FindFieldSettingByGuid("p"));

        // g1 g2 g3 becomes g2 g1 g3 and then g2 g3 g1; the fields a p b become a b p and then b a
        // p.
        menus.MoveMenuSettingDown("g1");
        menus.MoveMenuSettingUp("g3");
        fields.MoveFieldSettingUp("b");
        fields.MoveFieldSettingDown("a");
        Assert.Equal("g2 g3 g1", string.Join(" ", menus.Select(m => m.MenuGuid)));
        Assert.Equal("b a p", string.Join(" ", fields.Select(f => f.FieldSettingGuid)));

        var gateways = new List<IGatewaySetting> { new FTPGatewaySetting(), new DropboxGatewaySetting() };
        // Gateways are found by class name, ignoring case.
        Assert.Same(gateways[1], gateways.FindGatewaySetting("dropboxgatewaysetting"));
    }

    [Fact]
    public void PageContectsGroupTheFieldsByPageId()
    {
        var pages = new List<IMenuPage> { new StandardMenuPageSetting { PageId = "page1" }, new StandardMenuPageSetting { PageId = "page2" } };

        // Pages come back in the order of the page list, each keeping its fields in list order:
        // page1 gets a and b, page2 gets p.
        var contects = Menus()[0].FieldSettings.FindPageContects(pages);

        Assert.Equal(new[] { pages[0], pages[1] }, contects.Select(c => c.MenuPage));
        Assert.Equal(new[] { "a b", "p" }, contects.Select(c => string.Join(" ", c.FieldSettings.Select(f => f.FieldSettingGuid))));
    }

    [Fact]
    public void NothingFoundOrNowhereToMove()
    {
        var menus = Menus();
        var fields = menus[0].FieldSettings;

        // Finding nothing gives null, not an empty list.
        Assert.Null(menus.FindMenuSettingByMenuIdentifier("OUT"));
        Assert.Null(menus.FindAllFieldSettingsByType(typeof(PickListFieldSetting)));
        Assert.Null(menus.FindMenuSettingByGuid("g9"));
        Assert.Null(menus.FindMenuSettingByFieldSettingGuid("z"));
        Assert.Null(new List<IGatewaySetting> { new WMDCGatewaySetting() }.FindGatewaySetting("FTPGatewaySetting"));

        // Moving the first item up or the last item down leaves each list unchanged.
        menus.MoveMenuSettingUp("g1");
        menus.MoveMenuSettingDown("g3");
        fields.MoveFieldSettingUp("a");
        fields.MoveFieldSettingDown("b");
        Assert.Equal("g1 g2 g3", string.Join(" ", menus.Select(m => m.MenuGuid)));
        Assert.Equal("a p b", string.Join(" ", fields.Select(f => f.FieldSettingGuid)));
    }
}
