#:project ../004_MotoscanInfrastructureServices/MotoscanInfrastructureServices.csproj
// Prints the upload path and file name that DestinationFactory makes for the file name layout given on the command line:
// DEVICE IDENTIFICATION ROOT MENU COLUMN... with the columns device, menu, date:FORMAT, utcdate:FORMAT, delimiter:TEXT, text:TEXT.
using Motoscan.Infrastructure.Services;
using TalsaVio.Settings.DataLayout;

var columns = new List<ILayoutColumnSetting>();
foreach (var column in args.Skip(4))
{
    var parts = column.Split(':', 2);
    var value = parts.Length > 1 ? parts[1] : "";
    columns.Add(parts[0] switch
    {
        "device" => new DeviceIdentifierColumnSetting(),
        "menu" => new MenuIdentifierColumnSetting(),
        "date" => new DateTimeNowColumnSetting { DateFormat = value },
        "utcdate" => new DateTimeNowColumnSetting { DateFormat = value, UniversalTime = true },
        "delimiter" => new DelimiterColumnSetting { Delimiter = value },
        "text" => new StaticTextColumnSetting { Text = value },
        _ => throw new ArgumentException("Unknown column " + column),
    });
}

var destination = DestinationFactory.CreateFileDestination(args[0], args[1], args[2], "/", args[3], true, columns);
Console.WriteLine($"Path: {destination.Path}");
Console.WriteLine($"File: {destination.FileName}");
