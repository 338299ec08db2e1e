/*
 * Abstract base whose subclasses return an object list, either by default or read from a named
 * file.
 */
namespace PrireTo.Audit
{
	internal abstract class TJurisdictionDao
	{
		public abstract TObjectList FindAll();
		
		public abstract TObjectList FindAll(string FileName);
		
		
		protected TJurisdictionDao()
			: base()
		{
			
		}
	}
}
