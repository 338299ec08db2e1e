/*
 * Gives Address a static factory returning a default-constructed instance.
 */
namespace Eclipse.Logbook.Entities
{
	public partial class Address
	{
		public static Address New()
		{
			return new Address();
		}
	}
}
