/*
 * Holds one registration: its collection id, menu guid, creation time, its field values and a back
 * reference to its collection. FieldValues starts as an empty list.
 */
using Cylario.Models;
using System;
using System.Collections.Generic;

namespace Cylario.Core.Model
{
    public class Registration
    {
        public int RegistrationCollectionId { get; set; }

        public string MenuGuid { get; set; }

        public DateTime CreationDateTime { get; set; }

        public List<RegistrationFieldValue> FieldValues { get; set; } = new List<RegistrationFieldValue>();

        public RegistrationCollection RegistrationCollection { get; set; }

        /// <summary>
        /// Id starts at -1 until a value is assigned.
        /// </summary>
        public int Id { get; set; } = -1;
    }
}
