/*
 * Holds one position record with an optional odometer and engine hours. IsMoving is true when the
 * record type equals FluxConstants.MOVING.
 */
namespace Eclipse.Logbook.Shared.Flux.Domain
{
    public class FluxWaypoint : FluxRecord
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Odometer { get; set; }
        public decimal? EngineHours { get; set; }
        public string Tractor { get; set; }

        public bool IsMoving
        {
            get { return RecordType == FluxConstants.MOVING; }
        }
    }
}
