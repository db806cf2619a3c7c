/*
 * Converts a list of ADFRuleManager objects to an ADF XML element and rebuilds such a list from
 * that XML. WriteToXml emits one outer Rule element per manager, holding a Criteria element and an
 * inner Rule element of Action elements. Each action's concrete type name goes in a Type
 * attribute, and its settings go in attributes or child elements. ReadFromXml walks the same paths
 * and matches the Type text against the same type names to pick a constructor. Any change to an
 * element or attribute name must therefore be made in both methods.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace TalsaVio.ADF
{
	/// <summary>
	/// Serializes ADFRuleManagers and subclasses to XML (and loads them back).
	/// </summary>
	public class ADFLoader
	{
		/// <summary>
		/// The caller owns the writer and must already have it positioned where an element may
		/// start; this method only opens and closes its own ADF element.
		/// </summary>
		public void WriteToXml(XmlWriter writer, List<ADFRuleManager> managers)
		{
			// String-valued action settings go through this wrapper's Base64 method, and
			// ReadFromXml reads them back with ReadAttributeBase64; the two must stay paired per
			// attribute.
			var exWriter = new XML.VelvimexXmlWriter(writer);
			writer.WriteStartElement("ADF");

			foreach (var manager in managers)
			{
				writer.WriteStartElement("Rule");

				// Convert.ToString on a bool gives "True" or "False", which Convert.ToBoolean in
				// ReadFromXml parses back.
				writer.WriteAttributeString("Enabled", Convert.ToString(manager.Enabled));
				writer.WriteStartElement("Criteria");
				writer.WriteAttributeString("StartsWith", manager.Criteria.StartsWith);
				writer.WriteAttributeString("EndsWith", manager.Criteria.EndsWith);
				// Lengths are written as decimal text; ReadFromXml falls back to -1 when either
				// attribute is absent.
				writer.WriteAttributeString("MaxLength", Convert.ToString(manager.Criteria.MaxLength));
				writer.WriteAttributeString("MinLength", Convert.ToString(manager.Criteria.MinLength));

				// Each AIM code identifier becomes a Barcode child with a Value attribute; an
				// empty list still writes an empty OnlyThese element.
				writer.WriteStartElement("OnlyThese");
				foreach (var onlyThese in manager.Criteria.AimCodeIdentifiers)
				{
					writer.WriteStartElement("Barcode");
					writer.WriteAttributeString("Value", onlyThese);
					writer.WriteEndElement();
				}
				writer.WriteEndElement(); // OnlyThese
				writer.WriteEndElement(); // Criteria

				// Actions sit in an inner Rule element nested inside the outer one, which is why
				// ReadFromXml selects "Rule/Action" and why "ADF/Rule" there only matches outer
				// rules.
				writer.WriteStartElement("Rule");
				foreach (var action in manager.Actions)
				{
					// Each test below is an independent if rather than else-if, so an action is
					// checked against every type in turn, and only matching blocks add attributes.
					writer.WriteStartElement("Action");

					if (action is ForwardCurrentStringToFields)
					{
						var conv = action as ForwardCurrentStringToFields;

						// The Enabled attribute here carries SkipIfDataIsEmpty; ReadFromXml passes
						// it back as the second constructor argument, defaulting to true.
						writer.WriteAttributeString("Enabled", Convert.ToString(conv.SkipIfDataIsEmpty));
						writer.WriteAttributeString("Type", typeof(ForwardCurrentStringToFields).Name);
						writer.WriteStartElement("Fields");
						foreach (var field in conv.FieldGuids)
						{
							writer.WriteStartElement("Field");
							writer.WriteAttributeString("Value", field);
							writer.WriteEndElement(); // Field
						}
						writer.WriteEndElement(); // Fields
					}

					if (action is ForwardOriginalValueToFields)
					{
						var conv = action as ForwardOriginalValueToFields;

						// Type is written before Enabled here, the reverse of the block above; the
						// reader looks attributes up by name, so order has no effect.
						writer.WriteAttributeString("Type", typeof(ForwardOriginalValueToFields).Name);
						writer.WriteAttributeString("Enabled", Convert.ToString(conv.SkipIfDataIsEmpty));
						writer.WriteStartElement("Fields");
						foreach (var field in conv.FieldGuids)
						{
							writer.WriteStartElement("Field");
							writer.WriteAttributeString("Value", field);
							writer.WriteEndElement(); // Field
						}
						writer.WriteEndElement(); // Fields
					}

					if (action is SkipAhead)
					{
						var conv = action as SkipAhead;

						writer.WriteAttributeString("Type", typeof(SkipAhead).Name);
						writer.WriteAttributeString("Skip", Convert.ToString(conv.CharactersToSkip));
					}

					if (action is SkipBack)
					{
						var conv = action as SkipBack;

						writer.WriteAttributeString("Type", typeof(SkipBack).Name);
						writer.WriteAttributeString("Skip", Convert.ToString(conv.CharactersToSkipBack));
					}

					if (action is SkipToStart)
					{
						writer.WriteAttributeString("Type", typeof(SkipToStart).Name);
					}

					if (action is MoveTo)
					{
						var conv = action as MoveTo;

						writer.WriteAttributeString("Type", typeof(MoveTo).Name);
						exWriter.WriteAttributeStringBase64("MovePos", Convert.ToString(conv.MoveToString));
					}

					if (action is MovePast)
					{
						var conv = action as MovePast;

						writer.WriteAttributeString("Type", typeof(MovePast).Name);
						exWriter.WriteAttributeStringBase64("MovePos", Convert.ToString(conv.MovePastString));
					}

					if (action is SendRemaining)
					{
						writer.WriteAttributeString("Type", typeof(SendRemaining).Name);
					}

					if (action is SendString)
					{
						var conv = action as SendString;

						writer.WriteAttributeString("Type", typeof(SendString).Name);
						exWriter.WriteAttributeStringBase64("String", conv.StringToSend);
					}

					if (action is SendGs1)
					{
						var conv = action as SendGs1;

						writer.WriteAttributeString("Type", typeof(SendGs1).Name);
						// These three attribute names hold the splitter char and two bools;
						// ReadFromXml reads them by the same names into the splitter and the
						// second and third SendGs1 constructor arguments.
						exWriter.WriteAttributeStringBase64("FieldSeparator", Convert.ToString(conv.VariableLengthSplitter));
						exWriter.WriteAttributeStringBase64("BarcodeSeparator", Convert.ToString(conv.IncludeApplicationIdentifier));
						exWriter.WriteAttributeStringBase64("CaseSensitive", Convert.ToString(conv.CancelIfApplicationIdentifierNotFound));
						writer.WriteStartElement("Barcodes");
						foreach (var barcode in conv.AiCodeIdentifierPriorityList)
						{
							writer.WriteStartElement("Barcode");
							writer.WriteAttributeString("Barcode", barcode);
							writer.WriteEndElement(); //Barcode
						}
						writer.WriteEndElement(); // Barcodes
					}

					if (action is SendChar)
					{
						var conv = action as SendChar;

						writer.WriteAttributeString("Type", typeof(SendChar).Name);
						exWriter.WriteAttributeStringBase64("Char", Convert.ToString(conv.CharToSend));
					}

					if (action is SendNext)
					{
						var conv = action as SendNext;

						writer.WriteAttributeString("Type", typeof(SendNext).Name);
						// The count to send is stored under the name Skip, the same attribute name
						// SkipAhead uses, and ReadFromXml reads it from Skip.
						writer.WriteAttributeString("Skip", Convert.ToString(conv.CountToSend));
					}

					if (action is SendUpTo)
					{
						var conv = action as SendUpTo;

						writer.WriteAttributeString("Type", typeof(SendUpTo).Name);
						exWriter.WriteAttributeStringBase64("String", Convert.ToString(conv.SendUpToString));
					}

					if (action is RemoveAllSpaces)
					{
						writer.WriteAttributeString("Type", typeof(RemoveAllSpaces).Name);
					}

					if (action is StopRemoveAllSpaces)
					{
						writer.WriteAttributeString("Type", typeof(StopRemoveAllSpaces).Name);
					}

					if (action is ReplaceString)
					{
						var conv = action as ReplaceString;

						writer.WriteAttributeString("Type", typeof(ReplaceString).Name);
						exWriter.WriteAttributeStringBase64("Old", Convert.ToString(conv.FromString));
						exWriter.WriteAttributeStringBase64("New", Convert.ToString(conv.NewString));
					}

					if (action is StopReplaceString)
					{
						writer.WriteAttributeString("Type", typeof(StopReplaceString).Name);
					}

					if (action is RemoveCharacters)
					{
						var conv = action as RemoveCharacters;

						writer.WriteAttributeString("Type", typeof(RemoveCharacters).Name);
						writer.WriteAttributeString("StartPos", Convert.ToString(conv.FromPosition));
						// Count is written from ToPosition, and ReadFromXml passes it back as the
						// second RemoveCharacters constructor argument.
						writer.WriteAttributeString("Count", Convert.ToString(conv.ToPosition));
					}

					if (action is StopRemoveCharacters)
					{
						writer.WriteAttributeString("Type", typeof(StopRemoveCharacters).Name);
					}

					// Every action gets an Action element even if no type block matched it; such
					// an element has no Type attribute.
					writer.WriteEndElement(); // Action
				}
				// The first call closes the inner Rule holding the actions, and the second closes
				// the outer Rule opened for this manager.
				writer.WriteEndElement(); // Rule
				writer.WriteEndElement(); // Rule
			}

			writer.WriteEndElement(); // ADF
		}

		/// <summary>
		/// The node passed in must be the parent of the ADF element, such as the document itself,
		/// because the XPath below is relative to it.
		/// </summary>
		public List<ADFRuleManager> ReadFromXml(XmlNode node)
		{
			var managers = new List<ADFRuleManager>();

			var ruleNodes = node.SelectNodes ("ADF/Rule");
			if (ruleNodes == null)
				return managers;

			foreach (XmlNode manager in ruleNodes)
			{
				// A Rule element with no children returns at once, and managers for any later
				// rules are never built.
				if (manager.ChildNodes.Count == 0)
					return managers;

				var enabled = Convert.ToBoolean(XML.VelvimexXmlReader.ReadAttribute(manager, "Enabled", false));
				var criteriaNode = manager.SelectSingleNode("Criteria");

				var beginsWith = XML.VelvimexXmlReader.ReadAttribute(criteriaNode, "StartsWith", "");
				var endsWith = XML.VelvimexXmlReader.ReadAttribute(criteriaNode, "EndsWith", "");
				// Convert.ToInt32 throws FormatException on non-numeric text, so a malformed
				// length stops the whole read.
				var maxLength = Convert.ToInt32(XML.VelvimexXmlReader.ReadAttribute(criteriaNode, "MaxLength", "-1"));
				var minLength = Convert.ToInt32(XML.VelvimexXmlReader.ReadAttribute(criteriaNode, "MinLength", "-1"));

				// criteriaNode must exist, because SelectNodes is called on it without a null
				// check.
				var nodes = criteriaNode.SelectNodes("OnlyThese/Barcode");
				var onlyThese = new List<string>();
				foreach (XmlNode child in nodes)
					onlyThese.Add(XML.VelvimexXmlReader.ReadAttribute(child, "Value", ""));

				// Criteria receives the barcode list through its constructor, and the other
				// filters are set by object initializer.
				var rule = new ADFRuleManager(
					new Criteria(onlyThese)
					{
						StartsWith = beginsWith,
						EndsWith = endsWith,
						MaxLength = maxLength,
						MinLength = minLength
					});

				rule.Enabled = enabled;

				// Actions are added in document order, so the order written by WriteToXml is the
				// order rebuilt here.
				foreach (XmlNode action in manager.SelectNodes("Rule/Action"))
				{
					var ruleType = XML.VelvimexXmlReader.ReadAttribute(action, "Type", "");

					// Type names are compared with Equals, which is ordinal and case-sensitive, so
					// renaming an action class changes the text it writes and the text it must
					// match.
					if (ruleType.Equals(typeof(ForwardCurrentStringToFields).Name))
					{
						var fields = new List<String>();
						foreach (XmlNode field in action.SelectNodes("Fields/Field"))
							fields.Add(XML.VelvimexXmlReader.ReadAttribute(field, "Value", ""));

						var rEnabled = Convert.ToBoolean(XML.VelvimexXmlReader.ReadAttribute(action, "Enabled", bool.TrueString));
 
						rule.AddAction(new ForwardCurrentStringToFields(fields, rEnabled));
					}

					if (ruleType.Equals(typeof(ForwardOriginalValueToFields).Name))
					{
						var fields = new List<String>();
						foreach (XmlNode field in action.SelectNodes("Fields/Field"))
							fields.Add(XML.VelvimexXmlReader.ReadAttribute(field, "Value", ""));

						var rEnabled = Convert.ToBoolean(XML.VelvimexXmlReader.ReadAttribute(action, "Enabled", bool.TrueString));

						rule.AddAction(new ForwardOriginalValueToFields(fields, rEnabled));
					}

					if (ruleType.Equals(typeof(SkipAhead).Name))
					{
						// A missing Skip attribute yields -1 here, which the SkipAhead constructor
						// receives as-is.
						var skip = Convert.ToInt32(XML.VelvimexXmlReader.ReadAttribute(action, "Skip", "-1"));

						rule.AddAction(new SkipAhead(skip));
					}

					if (ruleType.Equals(typeof(SkipBack).Name))
					{
						var skip = Convert.ToInt32(XML.VelvimexXmlReader.ReadAttribute(action, "Skip", "-1"));

						rule.AddAction(new SkipBack(skip));
					}

					if (ruleType.Equals(typeof(SkipToStart).Name))
					{
						rule.AddAction(new SkipToStart());
					}

					if (ruleType.Equals(typeof(MoveTo).Name))
					{
						// An absent MovePos falls back to the default given here.
						var move = XML.VelvimexXmlReader.ReadAttributeBase64(action, "MovePos", "");
						rule.AddAction(new MoveTo(move));
					}

					if (ruleType.Equals(typeof(MovePast).Name))
					{
						var move = XML.VelvimexXmlReader.ReadAttributeBase64(action, "MovePos", "");

						rule.AddAction(new MovePast(move));
					}

					if (ruleType.Equals(typeof(SendRemaining).Name))
					{
						rule.AddAction(new SendRemaining());
					}

					if (ruleType.Equals(typeof(SendString).Name))
					{
						var str = XML.VelvimexXmlReader.ReadAttributeBase64(action, "String", "");
						rule.AddAction(new SendString(str));
					}

					if (ruleType.Equals(typeof(SendGs1).Name))
					{
						var sep = XML.VelvimexXmlReader.ReadAttributeBase64(action, "FieldSeparator", "");
						// The defaults are strings because ReadAttributeBase64 returns text that
						// Convert.ToBoolean then parses; a missing attribute gives true for the
						// second argument and false for the third.
						var baSep = Convert.ToBoolean(XML.VelvimexXmlReader.ReadAttributeBase64(action, "BarcodeSeparator", bool.TrueString));
						var caseSensitive = Convert.ToBoolean(XML.VelvimexXmlReader.ReadAttributeBase64(action, "CaseSensitive", bool.FalseString));
						var barcodes = new List<string>();
						var barcodeNodes = action.SelectNodes("Barcodes/Barcode");
						if (barcodeNodes != null)
						{
							foreach (XmlNode barcode in barcodeNodes)
							{
								barcodes.Add(XML.VelvimexXmlReader.ReadAttribute(barcode, "Barcode", ""));
							}
						}

						var move = new SendGs1(barcodes, baSep, caseSensitive);
						// Convert.ToChar on a string needs exactly one character, so the
						// FieldSeparator attribute must decode to a single character or this
						// throws.
						move.VariableLengthSplitter = Convert.ToChar(sep);

						rule.AddAction(move);
					}

					if (ruleType.Equals(typeof(SendChar).Name))
					{
						var move = XML.VelvimexXmlReader.ReadAttributeBase64(action, "Char", "");

						// As for the GS1 separator, the Char attribute must decode to exactly one
						// character for Convert.ToChar to succeed.
						rule.AddAction(new SendChar(Convert.ToChar(move)));
					}

					if (ruleType.Equals(typeof(SendNext).Name))
					{
						// This reads the Skip attribute that WriteToXml uses for CountToSend,
						// giving -1 when it is absent.
						var move = Convert.ToInt32(XML.VelvimexXmlReader.ReadAttribute(action, "Skip", "-1"));

						rule.AddAction(new SendNext(move));
					}

					if (ruleType.Equals(typeof(SendUpTo).Name))
					{
						var move = XML.VelvimexXmlReader.ReadAttributeBase64(action, "String", "");
						rule.AddAction(new SendUpTo(move));
					}

					if (ruleType.Equals(typeof(RemoveAllSpaces).Name))
					{
						rule.AddAction(new RemoveAllSpaces());
					}

					if (ruleType.Equals(typeof(StopRemoveAllSpaces).Name))
					{
						rule.AddAction(new StopRemoveAllSpaces());
					}

					if (ruleType.Equals(typeof(ReplaceString).Name))
					{
						var move = XML.VelvimexXmlReader.ReadAttributeBase64(action, "Old", "");
						var newVal = XML.VelvimexXmlReader.ReadAttributeBase64(action, "New", "");
						rule.AddAction(new ReplaceString(move, newVal));
					}

					if (ruleType.Equals(typeof(StopReplaceString).Name))
					{
						rule.AddAction(new StopReplaceString());
					}

					if (ruleType.Equals(typeof(RemoveCharacters).Name))
					{
						// For example, StartPos "2" and Count "5" build RemoveCharacters(2, 5),
						// and an absent attribute becomes -1.
						var pos = Convert.ToInt32(XML.VelvimexXmlReader.ReadAttribute(action, "StartPos", "-1"));
						var count = Convert.ToInt32(XML.VelvimexXmlReader.ReadAttribute(action, "Count", "-1"));
						rule.AddAction(new RemoveCharacters(pos, count));
					}

					if (ruleType.Equals(typeof(StopRemoveCharacters).Name))
					{
						rule.AddAction(new StopRemoveCharacters());
					}
				}

				// The manager is added only after all its actions are attached, so an exception
				// while reading an action drops this rule and ends the read.
				managers.Add(rule);
			}

			return managers;
		}
	}
}
