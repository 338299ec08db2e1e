/*
 * Provides hooks that FluxParser.Read calls while reading: ShouldIncludeLine before a line is
 * kept, AfterParseRecord and OnError for each parsed or error record, and OnFluxDevice for device
 * lines. The base class keeps every line and does nothing else. MinCommitTimeInterceptor overrides
 * the filter to drop lines committed before a given time.
 */
using System;
using Eclipse.Logbook.Shared.Flux.Domain;

namespace Eclipse.Logbook.Shared.Flux.Interceptors
{
    public class FluxInterceptor
    {
        public virtual string BeforeParseLine(string line)
        {
            return line;
        }

        public virtual bool ShouldIncludeLine(FluxLine line)
        {
            return true;
        }

        public virtual void AfterParseRecord(FluxRecord record)
        {
        }

        public virtual void OnFluxDevice(FluxDevice device)
        {
        }

        public virtual void OnError(FluxRecord errorRecord)
        {
        }
    }

    public class MinCommitTimeInterceptor : FluxInterceptor
    {
        private string MinCommitTime { get; set; }

        public MinCommitTimeInterceptor(DateTime minCommitTime)
        {
            // This 14-digit form matches the leading text that FluxLine.WithinCommitTime compares
            // ordinally.
            MinCommitTime = minCommitTime.ToString("yyyyMMddHHmmss");
        }

        public MinCommitTimeInterceptor(string minCommitTime)
        {
            MinCommitTime = minCommitTime;
        }

        public override bool ShouldIncludeLine(FluxLine line)
        {
            return line.WithinCommitTime(this.MinCommitTime);
        }
    }
}
