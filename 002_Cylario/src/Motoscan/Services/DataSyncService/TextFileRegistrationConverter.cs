/*
 * Builds an upload file's text from registration collections. Every registration of every
 * collection becomes one line, made by concatenating the text of each column of the menu's layout
 * in order. Field columns look up the registration's value by field guid. Delimiter and static
 * text columns turn escape sequences into control characters. Date columns format times with the
 * invariant culture.
 */
using System.Globalization;
using System.Text;
using Cylario.Repositories;
using TalsaVio.Settings.DataLayout;
using TalsaVio.Settings.Menu;

namespace Motoscan.Services.DataSyncService;

/// <summary>
/// Lays out registrations as text by the menu's text data layout: one line per registration, the layout's columns
/// from left to right.
/// </summary>
internal class TextFileRegistrationConverter : IFileRegistrationConverter
{
    private readonly IMenuSetting _menuSetting;
    private readonly string _deviceIdentifier;

    public TextFileRegistrationConverter(IMenuSetting menuSetting, string deviceIdentifier)
    {
        _menuSetting = menuSetting;
        _deviceIdentifier = deviceIdentifier;
    }

    public Task<string> GenerateFileDataAsync(List<RegistrationCollectionDto> registrations)
    {
        var data = new StringBuilder();
        foreach (var collection in registrations)
        {
            foreach (var registration in collection.Registrations)
            {
                // For columns Field(a), Delimiter(";"), Field(b) and the values "1" and "2", the
                // line is "1;2", followed by a newline.
                var line = string.Concat(_menuSetting.LayoutSetting.DataLayoutColumns.Select(c => GetColumnText(c, registration)));
                // a layout that ends with a line end column keeps its own
                data.Append(line.EndsWith("\n") ? line : line + Environment.NewLine);
            }
        }

        return Task.FromResult(data.ToString());
    }

    private string GetColumnText(ILayoutColumnSetting column, RegistrationDto registration)
    {
        switch (column)
        {
            case FieldColumnSetting field:
                // A field that the registration has no value for is written as an empty text.
                var value = registration.FieldValues.Find(v => v.FieldGuid == field.FieldGuid)?.Value ?? "";
                // The value is wrapped in double quotes only for a text layout with text
                // qualification switched on. Quotes inside the value are not changed.
                return _menuSetting.LayoutSetting is TextDataLayoutSetting { AppendTextQualificationToText: true } ? "\"" + value + "\"" : value;
            case DelimiterColumnSetting delimiter:
                return Unescape(delimiter.Delimiter);
            case StaticTextColumnSetting staticText:
                return Unescape(staticText.Text);
            case DateTimeNowColumnSetting now:
                // The current time is read for each column of each line, so lines written in the
                // same file can carry different times.
                return (now.UniversalTime ? DateTime.UtcNow : DateTime.Now).ToString(now.DateFormat, CultureInfo.InvariantCulture);
            case CreationDateTimeColumnSetting creation:
                var created = creation.UniversalTime ? registration.CreationDateTime.ToUniversalTime() : registration.CreationDateTime;
                return created.ToString(creation.DateFormat, CultureInfo.InvariantCulture);
            case DeviceIdentifierColumnSetting:
                return _deviceIdentifier;
            case MenuIdentifierColumnSetting:
                return _menuSetting.Identifier;
            default:
                // Column types not handled above add nothing to the line.
                return "";
        }
    }

    private static string Unescape(string text)
    {
        // The two-character sequence backslash-t becomes a tab, and likewise for r and n, so a
        // delimiter of "\t" written in the configuration yields a real tab. A null text gives an
        // empty string.
        return (text ?? "").Replace("\\r", "\r").Replace("\\t", "\t").Replace("\\n", "\n");
    }
}
