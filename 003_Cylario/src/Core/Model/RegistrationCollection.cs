/*
 * Groups registrations under a menu guid, with finished and uploaded flags and creation and upload
 * times. Registrations starts as an empty list.
 */
using System;
using System.Collections.Generic;

namespace Cylario.Core.Model
{
    public class RegistrationCollection
    {
        public string MenuGuid { get; set; }

        public bool Finished { get; set; }

        public DateTime CreationDateTime { get; set; }

        public DateTime UploadDateTime { get; set; }

        public bool Uploaded { get; set; }

        public List<Registration> Registrations { get; set; } = new List<Registration>();

        /// <summary>
        /// Id starts at -1 until a value is assigned.
        /// </summary>
        public int Id { get; set; } = -1;
    }
}
