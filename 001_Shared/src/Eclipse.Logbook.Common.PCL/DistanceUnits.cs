namespace Eclipse.Logbook.Types
{
	/// <summary>
	/// The distance units a truck's odometer can count in, for spinners and lists (like CompanyAuthorities)
	/// </summary>
	public static class DistanceUnits
	{
		private static readonly string[] list = new[] { "Miles", "Kilometers" };

		public static string[] ToArrayList()
		{
			return list;
		}
	}
}
