/*
 * Maps one collection of registrations to the registration_collection table through sqlite-net
 * attributes. Its registrations hang below it as a cascading one-to-many child list, and the
 * nested constants repeat the column names for code that refers to them as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Cylario.Repositories
{
	[Table("registration_collection")]
	public class RegistrationCollectionDto
	{
		#region Primary Key
		/// <summary>
		/// Starts at -1 until the row is stored; SQLite hands out autoincrement keys from 1, so -1
		/// never matches a stored row.
		/// </summary>
		private int _id = -1;

		[PrimaryKey, AutoIncrement, Column("_id")]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}
		#endregion Primary Key

		#region Fields

		[Column("menu_guid")]
		public string MenuGuid { get; set; }
		/// <summary>
		/// Starts as an empty list, so callers can add registrations before the first save.
		/// </summary>
		private List<RegistrationDto> _registrations = new List<RegistrationDto>();

		/// <summary>
		/// With CascadeOperation.All, the extension library's WithChildren reads, inserts and
		/// deletes also reach these registrations.
		/// </summary>
		[OneToMany(CascadeOperations = CascadeOperation.All)]
		public List<RegistrationDto> Registrations
		{
			get { return _registrations; }
			set { _registrations = value; }
		}

		[Column("finished")]
		public bool Finished { get; set; }

		[Column("creation_date")]
		public DateTime CreationDateTime { get; set; }

		[Column("upload_date")]
		public DateTime UploadDateTime { get; set; }

		private bool _uploaded;
		[Column("uploaded")]
		public bool Uploaded
		{
			get { return _uploaded; }
			set { _uploaded = value; }
		}
		#endregion Fields

		#region Interface

		public static class InterfaceConsts
		{
			public const string TableName = "registration_collection";
			public const string Id = "_id";
			public const string MenuGuid = "menu_guid";
			public const string Uploaded = "uploaded";
			public const string Finished = "finished";
			public const string CreationDateTime = "creation_date";
			public const string UploadDateTime = "upload_date";
		}
		#endregion Interface
	}
}
