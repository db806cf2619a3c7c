/*
 * Splits a GS1 element string into its application-identifier fields using a fixed table of known
 * identifiers. The constructor fills the table once. Split then walks the barcode from left to
 * right, matching the front of the remaining text against the table in insertion order. For each
 * match it cuts either a fixed number of characters or everything up to the next separator, and
 * yields one Gs1ApplicationIdentifier per field. The separator is chosen at construction and
 * defaults to the ASCII group separator, and parsing stops at the first unknown prefix.
 */
namespace GS1
{
    using System.Collections.Generic;

    public class Gs1DataExtractor
    {
        /// <summary>
        /// Only AddKnownAi fills this table. Split's Find returns the first entry whose digit
        /// prefix starts the remaining text, so the order of the Add calls decides which entry wins
        /// if one prefix could begin another.
        /// </summary>
        private readonly List<Gs1ApplicationIdentiferDefinition> _definitions = new List<Gs1ApplicationIdentiferDefinition>();
        /// <summary>
        /// This initial value is always replaced in the constructor, because the parameterless
        /// constructor forwards Gs.
        /// </summary>
        private char _splitter = Gs;
        /// <summary>
        /// Character code 29 is the ASCII group separator, which ends a variable-length field
        /// unless the caller picks another splitter.
        /// </summary>
        private const char Gs = (char) 29;

        /// <summary>
        /// The chosen character must not occur inside field data. Split cuts variable fields at its
        /// first occurrence and also trims it from the front of each field.
        /// </summary>
        public Gs1DataExtractor(char splitter)
        {
            _splitter = splitter;
            AddKnownAi();
        }

        public Gs1DataExtractor()
            : this(Gs)
        {
        }

        /// <summary>
        /// Each format feeds the definition constructor, which sums all numbers into Length. So
        /// "N2+N18" gives a fixed 20-character field, and "N2+X..20" gives a variable field whose
        /// Length is 22.
        /// </summary>
        private void AddKnownAi()
        {
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("00", "Serial Shipping Container Code (SSCC)", "N2+N18"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("01", "Global Trade Item Number\u00A0(GTIN)", "N2+N14"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("02", "GTIN of Contained Trade Items", "N2+N14"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("10", "Batch/Lot Number", "N2+X..20"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("11", "Production Date", "N2+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("12", "Due Date", "N2+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("13", "Packaging Date", "N2+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("15", "Sell by Date (Quality Control)", "N2+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("17", "Expiration Date", "N2+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("20", "Product Variant", "N2+N2"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("21", "Serial Number", "N2+X..20"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("22", "Secondary Data Fields", "N2+X..29"));
            // A barcode starting "240" matches here and not "20" or "22", because StartsWith
            // compares the whole stripped prefix.
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("240", "Additional Product Identification", "N3+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("241", "Customer Part Number", "N3+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("242", "Made-to-Order Variation Number", "N3+N..6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("250", "Secondary Serial Number", "N3+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("251", "Reference to Source Entity", "N3+X..30"));
            // "N3+N13+X..17" sums to a Length of 33, but the ".." marks the whole field as
            // variable. Split therefore ends it at the separator and not after the 16 fixed
            // characters.
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("253", "Global Document Type Identifier", "N3+N13+X..17"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("254", "GLN Extension Component", "N3+X..20"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("30", "Count of items", "N2+N..8"));
            // The trailing letter is stripped for matching, so "310" is what must appear. The N4
            // prefix length makes the extracted identifier include the digit after it, so
            // "3102001234" yields "3102" with value "001234".
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("310y", "Product Net Weight in kg", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("311y", "Product Length/1st Dimension, in meters", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("312y", "Product Width/Diameter/2nd Dimension, in meters", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("313y", "Product Depth/Thickness/Height/3rd Dimension, in meters", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("314y", "Product Area, in square meters", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("315y", "Product Net Volume, in liters", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("316y", "Product Net Volume, in cubic meters", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("320y", "Product Net Weight, in pounds", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("321y", "Product Length/1st Dimension, in inches", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("322y", "Product Length/1st Dimension, in feet", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("323y", "Product Length/1st Dimension, in yards", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("324y", "Product Width/Diameter/2nd Dimension, in inches", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("325y", "Product Width/Diameter/2nd Dimension, in feet", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("326y", "Product Width/Diameter/2nd Dimension, in yards", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("327y", "Product Depth/Thickness/Height/3rd Dimension, in inches", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("328y", "Product Depth/Thickness/Height/3rd Dimension, in feet", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("329y", "Product Depth/Thickness/3rd Dimension, in yards", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("330y", "Container Gross Weight (kg)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("331y", "Container Length/1st Dimension (Meters)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("332y", "Container Width/Diameter/2nd Dimension (Meters)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("333y", "Container Depth/Thickness/3rd Dimension (Meters)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("334y", "Container Area (Square Meters)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("335y", "Container Gross Volume (Liters)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("336y", "Container Gross Volume (Cubic Meters)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("340y", "Container Gross Weight (Pounds)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("341y", "Container Length/1st Dimension, in inches", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("342y", "Container Length/1st Dimension, in feet", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("343y", "Container Length/1st Dimension in, in yards", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("344y", "Container Width/Diameter/2nd Dimension, in inches", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("345y", "Container Width/Diameter/2nd Dimension, in feet", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("346y", "Container Width/Diameter/2nd Dimension, in yards", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("347y", "Container Depth/Thickness/Height/3rd Dimension, in inches", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("348y", "Container Depth/Thickness/Height/3rd Dimension, in feet", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("349y", "Container Depth/Thickness/Height/3rd Dimension, in yards", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("350y", "Product Area (Square Inches)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("351y", "Product Area (Square Feet)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("352y", "Product Area (Square Yards)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("353y", "Container Area (Square Inches)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("354y", "Container Area (Square Feet)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("355y", "Container Area (Square Yards)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("356y", "Net Weight (Troy Ounces)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("357y", "Net Weight/Volume (Ounces)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("360y", "Product Volume (Quarts)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("361y", "Product Volume (Gallons)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("362y", "Container Gross Volume (Quarts)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("363y", "Container Gross Volume (U.S. Gallons)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("364y", "Product Volume (Cubic Inches)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("365y", "Product Volume (Cubic Feet)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("366y", "Product Volume (Cubic Yards)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("367y", "Container Gross Volume (Cubic Inches)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("368y", "Container Gross Volume (Cubic Feet)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("369y", "Container Gross Volume (Cubic Yards)", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("37", "Number of Units Contained", "N2+N..8"));
            // "N4+N..15" gives a Length of 19, which Split does not use, because the field runs to
            // the next separator.
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("390y", "Amount payable (local currency)", "N4+N..15"));
            // The three-digit part before the amount is not separated out; the yielded value is
            // everything after the four-character identifier.
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("391y", "Amount payable (with ISO currency code)", "N4+N3+N..15"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("392y", "Amount payable per single item (local currency)", "N4+N..15"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("393y", "Amount payable per single item (with ISO currency code)", "N4+N3+N..15"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("400", "Customer Purchase Order Number", "N3+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("401", "Consignment Number", "N3+X..30"));
            // This field is a fixed 20 characters, three for the identifier and 17 digits, so no
            // separator is needed after it.
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("402", "Bill of Lading number", "N3+N17"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("403", "Routing code", "N3+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("410", "Ship To/Deliver To Location Code (Global Location Number)", "N3+N13"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("411", "Bill To/Invoice Location Code (Global Location Number)", "N3+N13"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("412", "Purchase From Location Code (Global Location Number)", "N3+N13"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("413", "Ship for, Deliver for, or Forward to Location Code (Global Location Number)", "N3+N13"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("414", "Identification of a physical location (Global Location Number)", "N3+N13"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("415", "Global Location Number of the Invoicing Party", "N3+N13"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("420", "Ship To/Deliver To Postal Code (Single Postal Authority)", "N3+X..20"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("421", "Ship To/Deliver To Postal Code (with ISO country code)", "N3+N3+X..9"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("422", "Country of Origin (ISO country code)", "N3+N3"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("423", "Country or countries of initial processing", "N3+N3+N..12"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("424", "Country of processing", "N3+N3"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("425", "Country of disassembly", "N3+N3"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("426", "Country of full process chain", "N3+N3"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("7001", "NATO Stock Number (NSN)", "N4+N13"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("7002", "UN/ECE Meat Carcasses and cuts classification", "N4+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("7003", "expiration date and time", "N4+N10"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("7004", "Active Potency", "N4+N..4"));
            // As with the "y" entries, "703n" matches on "703", and the actual fourth digit
            // becomes part of the extracted identifier.
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("703n", "Processor approval (with ISO country code) --\u00A0n\u00A0indicates sequence number of several processors", "N4+N3+X..27"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("8001", "Roll Products - Width/Length/Core Diameter/Direction/Splices", "N4+N14"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("8002", "Mobile phone identifier", "N4+X..20"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("8003", "Global Returnable Asset Identifier", "N4+N14+X..16"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("8004", "Global Individual Asset Identifier", "N4+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("8005", "Price per Unit of Measure", "N4+N6"));
            // The format has only fixed parts. "N4+N14+N2+N2" sums to 22 characters, taken as one
            // field whose value is the 18 characters after the identifier.
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("8006", "identification of the components of an item", "N4+N14+N2+N2"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("8007", "International Bank Account Number", "N4+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("8008", "Date/time of production", "N4+N8+N..4"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("8018", "Global Service Relation Number", "N4+N18"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("8020", "Payment slip reference number", "N4+X..25"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("8100", "Coupon Extended Code: Number System and Offer", "N4+N6"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("8101", "Coupon Extended Code: Number System, Offer, End of Offer", "N4+N1+N5+N4"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("8102", "Coupon Extended Code: Number System preceded by 0", "N4+N1+N1"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("8110", "Coupon code ID (North America)", "N4+X..70"));
            // This is the widest variable field in the table: "N2+X..70" gives a Length of 72,
            // which Split does not compare against.
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("90", "Mutually Agreed Between Trading Partners", "N2+X..70"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("91", "Internal Company Codes", "N2+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("92", "Internal Company Codes", "N2+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("93", "Internal Company Codes", "N2+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("94", "Internal Company Codes", "N2+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("95", "Internal Company Codes", "N2+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("96", "Internal Company Codes", "N2+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("97", "Internal Company Codes", "N2+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("98", "Internal Company Codes", "N2+X..30"));
            _definitions.Add(new Gs1ApplicationIdentiferDefinition("99", "Internal Company Codes", "N2+X..30"));
        }

        /// <summary>
        /// This is a lazy iterator, so nothing is parsed until the caller enumerates, and a null
        /// argument throws NullReferenceException only on the first MoveNext. Example with
        /// separator G: "01" plus 14 digits, then "10ABC", G, "2005". This yields the 16-character
        /// "01" field, then "10ABC" cut at the separator, then the fixed four-character "2005" with
        /// value "05".
        /// </summary>
        public IEnumerable<Gs1ApplicationIdentifier> Split(string gs1Barcode)
        {
            // This working copy shrinks as fields are consumed. The loop ends when it is empty or
            // when an unknown prefix is met.
            string barcode = gs1Barcode;

            while (barcode.Length > 0)
            {
                // a separator before a field (after a fixed-length one, or leading) only ends what came before
                barcode = barcode.TrimStart(_splitter);
                // The match uses digits only and takes the first hit in table order. An empty
                // remainder after trimming matches nothing, which ends the loop through the else
                // branch.
                var aiIdentifier = _definitions.Find(x => barcode.StartsWith(x.StrippedApplicationIdentifier, System.StringComparison.Ordinal));

                if (aiIdentifier != null)
                {
                    var extracted = false;
                    // It defaults to the whole remainder, which becomes the field's text when a
                    // variable-length field has no separator after it.
                    var completeField = barcode;

                    // Whether a field is variable comes only from ".." in its format, so mixed
                    // formats such as "N4+N14+X..16" are treated as variable as a whole.
                    if (aiIdentifier.IsVariableLength)
                    {
                        // Only the first separator counts. Length is not compared here, so a
                        // variable field keeps whatever length it has up to the separator or the
                        // end.
                        int index = barcode.IndexOf(_splitter);

                        if (index != -1)
                        {
                            completeField = barcode.Substring(0, index);
                            // The +1 skips the separator itself, so the next pass starts at the
                            // next identifier.
                            barcode = barcode.Substring(completeField.Length + 1);
                        }
                        else
                        {
                            // With no separator left this is the last field, and emptying barcode
                            // ends the loop after the yield.
                            barcode = barcode.Substring(completeField.Length);
                        }

                        extracted = true;
                    }
                    else
                    {
                        // Fixed-length fields are cut by count, so no separator is needed after
                        // them. Length includes the identifier, for example 20 for "00".
                        if (barcode.Length >= aiIdentifier.Length)
                        {
                            completeField = barcode.Substring(0, aiIdentifier.Length);
                            extracted = true;
                            barcode = barcode.Substring(completeField.Length);
                        }
                        else
                        {
                            // A fixed field shorter than its definition is dropped: nothing is
                            // yielded for it, and the emptied barcode ends the loop.
                            barcode = "";
                        }
                    }

                    if (extracted)
                    {
                        // Taking ApplicationIdentifierLength characters from the field keeps the
                        // real digit in place of a trailing letter, so a "3102" field reports
                        // "3102" and not "310y".
                        var extractedAi = completeField.Substring(0, aiIdentifier.ApplicationIdentifierLength);
                        // The value starts after ApplicationIdentifier.Length characters, which
                        // equals ApplicationIdentifierLength for every table entry. For example,
                        // "10ABC" gives the value "ABC".
                        yield return new Gs1ApplicationIdentifier(extractedAi, completeField, completeField.Substring(aiIdentifier.ApplicationIdentifier.Length), aiIdentifier.Description);
                    }
                }
                else
                {
                    // On an unknown prefix, parsing stops. Fields already yielded remain, and the
                    // rest of the barcode is ignored.
                    break;
                }
            }
        }
    }
}
