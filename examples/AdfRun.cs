#:project ../005_TalsaVio/TalsaVio.csproj
// Loads the ADF rules of an XML file (as ADFLoader.WriteToXml writes them) and runs each enabled rule whose criteria
// match on the value given on the command line (optionally followed by the scanner's AIM identifier, e.g. ]C1).
using System.Xml;
using TalsaVio.ADF;

var doc = new XmlDocument();
doc.Load(args[0]);
var aim = args.Length > 2 ? args[2] : "";
foreach (var rule in new ADFLoader().ReadFromXml(doc))
{
    if (!rule.Enabled || !rule.CriteriaMatch(aim, args[1]))
        continue;
    var result = rule.Execute(aim, args[1]);
    Console.WriteLine($"{result.ActionResult}: {result.ReturnData}");
}
