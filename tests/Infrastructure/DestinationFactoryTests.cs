/*
 * Checks that DestinationFactory.CreateFileDestination renders the layout columns in order into
 * the file name and builds the path from the root and the menu identifier.
 */
using System;
using System.Collections.Generic;
using Motoscan.Infrastructure.Services;
using TalsaVio.Settings.DataLayout;
using Xunit;

public class DestinationFactoryTests
{
    [Fact]
    public void CreateFileDestinationBuildsThePathAndFileNameFromTheLayout()
    {
        var columns = new List<ILayoutColumnSetting>
        {
            new DateTimeNowColumnSetting { DateFormat = "yyyy", UniversalTime = true },
            new DelimiterColumnSetting { Delimiter = "_" },
            new DeviceIdentifierColumnSetting(),
            new DelimiterColumnSetting { Delimiter = "-" },
            new MenuIdentifierColumnSetting(),
            new StaticTextColumnSetting { Text = ".csv" },
        };

        // With identifier ID7 and the flag true, the path gets /Menu1 and the name gets the ID7_
        // prefix; the second call, with an empty identifier and the flag false, gets neither.
        var destination = DestinationFactory.CreateFileDestination("DEV1", "ID7", "/upload", "/", "Menu1", true, columns);
        Assert.Equal("/upload/Menu1", destination.Path);
        // The columns render as the current UTC year, "_", DEV1, "-", Menu1 and ".csv".
        Assert.Equal("ID7_" + DateTime.UtcNow.Year + "_DEV1-Menu1.csv", destination.FileName);

        var plain = DestinationFactory.CreateFileDestination("DEV1", "", "/upload", "/", "Menu1", false, columns);
        Assert.Equal("/upload", plain.Path);
        Assert.Equal(DateTime.UtcNow.Year + "_DEV1-Menu1.csv", plain.FileName);
    }
}
