/*
 * Queries, saves and deletes submit receipts through the base adapter, returning unsorted query
 * results and summed row counts for batch writes.
 */
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Data.Adapters;
using Eclipse.Logbook.Data.Criteria;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Data.Repositories
{
	/// <summary>
	/// Basic crud repository for SubmitReceipts.
	/// </summary>
	public class SubmitReceiptsRepository : BaseRepository
	{
		public SubmitReceiptsRepository(IDatabaseAdapter adapter) : base(adapter)
		{
		}

		public List<SubmitReceipt> Query(SubmitReceiptCriteria criteria)
		{
			if (criteria == null)
			{
				// A null criteria becomes an empty one, so every stored receipt is returned.
				criteria = new SubmitReceiptCriteria();
			}
			return criteria.Filter(Get<SubmitReceipt>()).ToList();
		}

		public int Save(params SubmitReceipt[] receipts)
		{
			// With no receipts the sum is 0.
			return receipts.Sum(receipt => Save<SubmitReceipt>(receipt));
		}

		public int Delete(params SubmitReceipt[] receipts)
		{
			return receipts.Sum(receipt => Delete<SubmitReceipt>(receipt));
		}
	}
}
