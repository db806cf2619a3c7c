/*
 * Tests ADFRuleManager, which matches a scan by AIM code, start, end and length, then runs its
 * actions in order over a cursor into the value and collects the sent text in ReturnData. Run
 * records the name of each action reported through ActionExecuted and every ForwardData event.
 * Further tests cover failed copies, stop actions, GS1 extraction and the XML round trip of rule
 * lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using TalsaVio.ADF;
using Xunit;

public class AdfTests
{
    /// <summary>
    /// AI 01 with 14 digits, AI 10 with LOT1 ended by the group separator, then AI 17 with 6
    /// digits.
    /// </summary>
    const string Gs1Value = "0101234567890128" + "10LOT1\u001d" + "17251231";

    static (ExecutionResult Result, List<string> Methods, List<ForwardDataToFieldsEventArgs> Forwards) Run(
        ADFRuleManager rule, string aim, string value)
    {
        var methods = new List<string>();
        var forwards = new List<ForwardDataToFieldsEventArgs>();
        // Each call attaches new handlers, so every test runs a freshly built rule once.
        rule.ActionExecuted += (s, e) => methods.Add(e.Method);
        rule.ForwardData += (s, e) => forwards.Add(e);
        return (rule.Execute(aim, value), methods, forwards);
    }

    static ADFRuleManager Rule(params IActionRule[] actions)
    {
        var rule = new ADFRuleManager(new Criteria());
        foreach (var action in actions)
            rule.AddAction(action);
        return rule;
    }

    [Fact]
    public void ExecuteMovesCursorCopiesModifiesAndForwards()
    {
        var rule = new ADFRuleManager(new Criteria(new List<string> { "]A0" }) { StartsWith = "AB", MinLength = 5 });
        var actions = new IActionRule[]
        {
            new SkipAhead(4), new SkipBack(1), new SendNext(2), new SendChar('.'), new MovePast(" "), new SendNext(2),
            new MoveTo("/"), new SendRemaining(), new SkipToStart(), new SendUpTo("-"), new SendString("!"),
            new RemoveAllSpaces(), new SendNext(2),
            new ForwardCurrentStringToFields(new List<string> { "f1" }, false),
            new ForwardOriginalValueToFields(new List<string> { "f2" }, false),
        };
        foreach (var action in actions)
            rule.AddAction(action);

        Assert.True(rule.CriteriaMatch("]A0", "AB-12 34/XY"));
        // On "AB-12 34/XY" the cursor goes to 4 and back to 3, "12" and "." are sent, then it
        // moves past the space to 6 and "34" is sent. It stays at the "/" and "/XY" is sent; back
        // at 0, SendUpTo sends "AB-" including its string, then "!" is added.
        var (result, methods, forwards) = Run(rule, "]A0", "AB-12 34/XY");

        // After RemoveAllSpaces the last SendNext sends "AB", the first two characters of
        // "AB-1234/XY".
        Assert.Equal("12.34/XYAB-!AB", result.ReturnData);
        Assert.Equal(ActionResult.NoValueReturned, result.ActionResult);
        // Only the first 13 actions appear; the two forward actions raise ForwardData instead.
        Assert.Equal(actions.Take(13).Select(a => a.GetType().Name), methods);
        // The current string is forwarded with its spaces removed, the original value as scanned.
        Assert.Equal(new[] { "AB-1234/XY", "AB-12 34/XY" }, forwards.Select(f => f.Value));
        Assert.Equal(new[] { "f1", "f2" }, forwards.Select(f => f.FieldGuids.Single()));
        Assert.False(forwards[0].IsGs1Barcode);
    }

    [Fact]
    public void WriteToXmlThenReadFromXmlGivesBackTheRulesOfThatNode()
    {
        // The first rule sets every criteria field and one action of each kind, with text that
        // needs XML escaping; the second sets only StartsWith.
        var full = new ADFRuleManager(new Criteria(new List<string> { "]C1", "]e0" })
            { StartsWith = "01", EndsWith = "9", MinLength = 3, MaxLength = 50 }) { Enabled = true };
        foreach (var action in new IActionRule[]
        {
            new ForwardCurrentStringToFields(new List<string> { "g1", "g2" }, true),
            new ForwardOriginalValueToFields(new List<string> { "g3" }, false),
            new SkipAhead(2), new SkipBack(1), new SkipToStart(), new MoveTo("A"), new MovePast("<B>"), new SendRemaining(),
            new SendString("s&\""), new SendGs1(new List<string> { "10", "21" }, true, true) { VariableLengthSplitter = '|' },
            new SendChar('#'), new SendNext(4), new SendUpTo("Z"), new RemoveAllSpaces(), new StopRemoveAllSpaces(),
            new ReplaceString("a", "b"), new StopReplaceString(), new RemoveCharacters(1, 3), new StopRemoveCharacters(),
        })
            full.AddAction(action);
        var rules = new List<ADFRuleManager> { full, new ADFRuleManager(new Criteria { StartsWith = "X" }) };
        var other = new List<ADFRuleManager> { new ADFRuleManager(new Criteria()) };
        var loader = new ADFLoader();

        var doc = new XmlDocument();
        var text = new StringBuilder();
        using (var writer = XmlWriter.Create(text))
        {
            writer.WriteStartElement("fields");
            // Each list goes into its own field element, so ReadFromXml of the first field must
            // return only that field's two rules.
            foreach (var list in new[] { rules, other })
            {
                writer.WriteStartElement("field");
                loader.WriteToXml(writer, list);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        doc.LoadXml(text.ToString());
        var read = loader.ReadFromXml(doc.DocumentElement.FirstChild);

        Assert.Equal(2, read.Count);
        Assert.Equal(19, read[0].Actions.Count);
        var again = new XmlDocument();
        using (var writer = again.CreateNavigator().AppendChild())
            loader.WriteToXml(writer, read);
        // Writing what was read gives the first field's XML again, so reading loses nothing of
        // these rules.
        Assert.Equal(doc.DocumentElement.FirstChild.InnerXml, again.OuterXml);
    }

    [Theory]
    [InlineData("]C1", "0112349", true)]
    [InlineData("]d2", "0112349", false)]
    [InlineData("]C1", "0212349", false)]
    [InlineData("]C1", "0112348", false)]
    [InlineData("]C1", "019", false)]
    [InlineData("]C1", "01123456789", false)]
    public void CriteriaMatchChecksAimStartEndAndLength(string aim, string value, bool match)
    {
        var rule = new ADFRuleManager(new Criteria(new List<string> { "]C1" })
            { StartsWith = "01", EndsWith = "9", MinLength = 6, MaxLength = 10 });

        Assert.Equal(match, rule.CriteriaMatch(aim, value));
    }

    [Fact]
    public void FailedCopyEndsTheRuleWithTheOriginalValue()
    {
        // SendNext(5) cannot take five characters from "AB", so the rule stops and returns the
        // original value, not the "a" sent so far, and SendString("x") never runs.
        var (result, methods, _) = Run(Rule(new SendString("a"), new SendNext(5), new SendString("x")), "]A0", "AB");

        Assert.Equal("AB", result.ReturnData);
        Assert.Equal(ActionResult.Failed, result.ActionResult);
        Assert.Equal(new[] { "SendString", "SendNext" }, methods);
    }

    [Theory]
    [InlineData("AB-CD-EF", "CD-", ActionResult.NoValueReturned)]
    [InlineData("AB/CD", "AB/CD", ActionResult.Failed)]
    public void SendUpToCopiesFromTheCursorAndFailsWithoutItsString(string value, string expected, ActionResult state)
    {
        var result = Run(Rule(new MovePast("-"), new SendUpTo("-")), "]A0", value).Result;

        Assert.Equal((expected, state), (result.ReturnData, result.ActionResult));
    }

    public static TheoryData<IActionRule, IActionRule, string, string> Modifications => new()
    {
        { new RemoveAllSpaces(), new StopRemoveAllSpaces(), "A B C", "ABC" },
        { new ReplaceString("-", "+"), new StopReplaceString(), "A-B", "A+B" },
        { new RemoveCharacters(0, 2), new StopRemoveCharacters(), "ABCD", "CD" },
    };

    [Theory]
    [MemberData(nameof(Modifications))]
    public void StopActionEndsItsModification(IActionRule modification, IActionRule stop, string value, string modified)
    {
        // The first SendRemaining sends the modified value; after the stop action the second sends
        // the whole value unmodified.
        var rule = Rule(modification, new SendRemaining(), stop, new SendString("|"), new SendRemaining());

        Assert.Equal(modified + "|" + value, Run(rule, "]A0", value).Result.ReturnData);
    }

    [Theory]
    [InlineData("21,10,17", false, false, "LOT1|", ActionResult.NoValueReturned)]
    [InlineData("17,10", true, false, "17251231|", ActionResult.NoValueReturned)]
    [InlineData("21", false, false, "|", ActionResult.NoValueReturned)]
    [InlineData("21", false, true, Gs1Value, ActionResult.Cancel)]
    public void SendGs1CopiesTheFirstAiFoundOrCancels(string ais, bool includeAi, bool cancel, string expected,
        ActionResult state)
    {
        var rule = Rule(new ForwardOriginalValueToFields(new List<string> { "f" }, false),
            new SendGs1(ais.Split(',').ToList(), includeAi, cancel), new SendString("|"));

        var (result, _, forwards) = Run(rule, "]C1", Gs1Value);

        Assert.Equal(expected, result.ReturnData);
        Assert.Equal(state, result.ActionResult);
        // The forward comes before SendGs1, so even the cancelled run reports it, flagged as GS1
        // for AIM code ]C1.
        Assert.True(forwards.Single().IsGs1Barcode);
    }
}
