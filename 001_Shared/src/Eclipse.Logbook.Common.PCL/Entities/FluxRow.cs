/*
 * Holds a single string value keyed by an integer identifier.
 */
namespace Eclipse.Logbook.Entities
{
	public class FluxRow
	{
		public int FluxRowId { get; set; }
		public string Value { get; set; }
	}
}
