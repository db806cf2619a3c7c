/*
 * Maps one field's entered value within a registration to the field_value table. Each row is keyed
 * by its field guid, holds a value and a display text, and has a many-to-one link back to its
 * registration.
 */
using Android.Database;
using Android.Text.Format;
using Parcel = Android.OS.Parcel;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Cylario.Repositories
{
	[Table("field_value")]
	public class RegistrationFieldValueDto
	{
		#region Primary Key
		private int _id = -1;

		[PrimaryKey, AutoIncrement, Column("_id")]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		#endregion Primary Key

		#region Fields

		[NotNull]
		[Column("registration_id")]
		public long RegistrationId { get; set; }

		/// <summary>
		/// NotNull makes the created column NOT NULL, so inserting a row whose FieldGuid is null
		/// fails.
		/// </summary>
		[NotNull]
		[Column("field_guid")]
		public string FieldGuid { get; set; }

		/// <summary>
		/// Value and DisplayValue are separate columns; writing one leaves the other as it was.
		/// </summary>
		[Column("field_value")]
		public string Value { get; set; }

		[Column("field_display_value")]
		public string DisplayValue { get; set; }
		#endregion Fields

		#region Relationships
		[ManyToOne]
		public RegistrationDto RegistrationDto { get; set; }
		#endregion Relationships

		#region Interface

		public static class InterfaceConsts
		{
			public const string TableName = "field_value";
			public const string Id = "_id";
			public const string RegistrationId = "registration_id";
			public const string FieldGuid = "field_guid";
			public const string Value = "field_value";
			public const string DisplayValue = "field_display_value";
		}
		#endregion Interface
	}
}
