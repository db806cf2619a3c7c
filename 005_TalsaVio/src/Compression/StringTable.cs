namespace Compression
{
	/// <summary>
	/// The pool of strings the settings readers and writers share, looked up by number.
	/// </summary>
	internal static class StringTable
	{
		public static string Lookup(int id)
		{
			switch (id)
			{
				case 29312:
					return "xsi:type";
				case 29317:
					return "standardmenu";
				case 29333:
					return "True";
				case 29338:
					return "False";
				case 29426:
					return "picklistmenu";
				case 30014:
					return "app_identifiers";
				case 30122:
					return "allow_to_be_empty";
				case 31400:
					return "string";
			}

			return "";
		}
	}
}
