/*
 * Factory that returns a fresh Office with default field values.
 */
namespace Eclipse.Logbook.Entities
{
	public partial class Office
	{
		public static Office New()
		{
			return new Office();
		}
	}
}
