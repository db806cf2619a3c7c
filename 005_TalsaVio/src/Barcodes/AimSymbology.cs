namespace TalsaVio.Barcodes.AimSymbology
{
	/// <summary>
	/// AIM symbology identifier of GS1 DataBar (and GS1 composite) barcodes.
	/// </summary>
	public static class GS1Barcode
	{
		public const string AimCodeIdentifier = "]e0";
	}

	/// <summary>
	/// AIM symbology identifier of GS1-128 barcodes.
	/// </summary>
	public static class GS1128Barcode
	{
		public const string AimCodeIdentifier = "]C1";
	}
}
