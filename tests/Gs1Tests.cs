/*
 * Tests how Gs1DataExtractor.Split cuts a GS1 string into AI and data pairs. Fixed-length fields
 * end by their length, and variable ones end at the group separator or at a chosen character.
 * Splitting stops at an unknown AI.
 */
using System.Linq;
using GS1;
using Xunit;

public class Gs1Tests
{
    [Fact]
    public void SplitReadsFixedAndVariableFieldsAndStopsAtUnknownAi()
    {
        var parts = new Gs1DataExtractor().Split("0101234567890128" + "10LOT1\u001d" + "17251231" + "21SN9").ToList();

        Assert.Equal(new[] { "01", "10", "17", "21" }, parts.Select(p => p.ApplicationIdentifier));
        Assert.Equal(new[] { "01234567890128", "LOT1", "251231", "SN9" }, parts.Select(p => p.DataField));
        Assert.Equal("10LOT1", parts[1].CompleteDataField);

        var custom = new Gs1DataExtractor('|').Split("10A|21B").Select(p => p.DataField);
        Assert.Equal(new[] { "A", "B" }, custom);

        // "ZZ" is no AI, so only the 01 part comes back.
        Assert.Single(new Gs1DataExtractor().Split("0101234567890128" + "ZZ123"));

        // a separator after a fixed-length field or before the first one
        Assert.Equal(new[] { "01234567890128", "251231" },
            new Gs1DataExtractor().Split("\u001d0101234567890128\u001d17251231").Select(p => p.DataField));
    }
}
