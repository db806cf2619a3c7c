#:project ../001_GS1/GS1.csproj
// Splits the GS1 element string given on the command line (use | as the group separator) into application identifiers.
using GS1;

foreach (var ai in new Gs1DataExtractor('|').Split(args[0]))
    Console.WriteLine($"({ai.ApplicationIdentifier}) {ai.DataField}  {ai.Description}");
