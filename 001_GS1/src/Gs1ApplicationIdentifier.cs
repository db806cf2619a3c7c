/*
 * Holds one GS1 application identifier entry (the identifier, the complete field, the field
 * without the identifier, and a description), with every value set once in the constructor and
 * exposed through get-only properties.
 */
namespace GS1
{
    public class Gs1ApplicationIdentifier
    {
        public Gs1ApplicationIdentifier(string applicationIdentifier, string completeDataField, string dataFieldWithoutApplicationIdentifier, string description)
        {
            ApplicationIdentifier = applicationIdentifier;
            CompleteDataField = completeDataField;
            // DataField takes the argument described as the field without the identifier, and
            // nothing here checks that it matches CompleteDataField.
            DataField = dataFieldWithoutApplicationIdentifier;
            Description = description;
        }

        public string ApplicationIdentifier { get; }

        public string CompleteDataField { get; }

        public string DataField { get; }

        public string Description { get; }
    }
}
