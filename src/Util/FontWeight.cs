namespace MyDrugs.Util
{
	/// <summary>
	/// The Roboto weights the app ships; UIUtils.TypefaceForWeight maps each to its font asset.
	/// </summary>
	public enum FontWeight
	{
		Light,
		Medium,
		Regular,
		Bold,
		CondensedLight,
		CondensedRegular,
		CondensedBold
	}
}
