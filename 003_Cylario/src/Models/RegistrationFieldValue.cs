/*
 * Holds one field value of a Registration, keyed by FieldGuid, with both a raw Value and a
 * DisplayValue.
 */
using Cylario.Core.Model;

namespace Cylario.Models
{
    public class RegistrationFieldValue
    {
        /// <summary>
        /// A long, whereas Registration.Id is an int, so any registration id fits.
        /// </summary>
        public long RegistrationId { get; set; }

        public string FieldGuid { get; set; }

        public string Value { get; set; }

        public string DisplayValue { get; set; }
        
        public Registration Registration { get; set; }

        public int Id { get; set; } = -1;
    }
}
