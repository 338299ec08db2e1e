/*
 * Flux record store for a driver or a tractor. Items are added one at a time or in ranges, counted
 * and cleared. Records are read back by type, filtered to those committed on or after a time, or
 * trimmed to a timestamp range. A loading flag and a no-tractor clearing check are also exposed.
 */
using System;
using System.Collections;

namespace Eclipse.Logbook.Types
{
    public interface IFluxCollection
    {
        FluxOwnerType OwnerType { get; set; }
        int DriverId { get; set; }
        string TractorNumber { get; set; }
        Boolean IsLoading { get; set; }
        int Count { get; }

        void Add(Object item);
    
        void AddRange(IList items);

        void Clear();
        
        Boolean ShouldClearOnNoTractor();
        
        String Last();
        
        IList AllRecords(Type objectType);
    
        IList CommittedOnOrAfter(Type objectType, System.DateTime latestCommitted);

        void LimitByTimestampRange(Type objectType, DateTime startingAt, DateTime endingBefore);
    }
}
