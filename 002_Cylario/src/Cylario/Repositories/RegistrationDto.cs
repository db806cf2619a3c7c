/*
 * Maps one registration to the registration table, holding its menu guid, creation time and field
 * values. The field values hang below it as a cascading one-to-many list, and the registration
 * points back up to its owning collection through a many-to-one reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Database;
using Android.Database.Sqlite;
using Android.Runtime;
using AndroidX.Preference;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using SQLiteNetExtensions.Extensions;
using Linq= System.Linq.Expressions;
using Java.Util;
using NLog;

namespace Cylario.Repositories
{
	[Table("registration")]
	public class RegistrationDto : Java.Util.Observable
	{
		#region Primary Key
		/// <summary>
		/// -1 marks a registration not yet stored; SQLite's autoincrement keys start at 1, so it
		/// never matches a stored row.
		/// </summary>
		private int _id = -1;
		[PrimaryKey, AutoIncrement, Column("_id")]
		[JsonProperty("Id")]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		#endregion Primary Key

		/// <summary>
		/// Plain integer column holding the owning collection's Id, stored next to the object
		/// reference further down.
		/// </summary>
		[Column("registration_collection_id")]
		public int RegistrationCollectionId { get; set; }

		#region Fields
		/// <summary>
		/// Never null after construction, so field values can be added before the first save.
		/// </summary>
		private List<RegistrationFieldValueDto> _registrationFieldValues = new List<RegistrationFieldValueDto>();

		[OneToMany(CascadeOperations = CascadeOperation.All)]
		public List<RegistrationFieldValueDto> FieldValues 
		{
			get { return _registrationFieldValues; }
			set { _registrationFieldValues = value; }
		}

		[Column("menu_guid")]
		public string MenuGuid { get; set; }

		[Column("creationdatetime")]
		public DateTime CreationDateTime { get; set; }

		private bool _finished;
		#endregion Fields

		#region Relationships
		/// <summary>
		/// The object side of the link to the owning collection; the parent's Registrations list is
		/// the other direction.
		/// </summary>
		[ManyToOne]
		public RegistrationCollectionDto RegistrationCollectionDto { get; set; }
		#endregion Relationships

		#region Interface

		/// <summary>
		/// Each constant must match the Column attribute it names; nothing ties the two together,
		/// so renaming one without the other splits them.
		/// </summary>
		public static class InterfaceConsts
		{
			public const string TableName = "registration";
			public const string Id = "_id";
			public const string RegistrationCollectionId = "registration_collection_id";
			public const string MenuGuid = "menu_guid";
			public const string CreationDateTime = "creationdatetime";
		}
		#endregion Interface
	}
}
