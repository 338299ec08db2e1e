/*
 * Model with one FmcsaDocument property, null until something sets it.
 */
using Eclipse.Logbook.Core.FmcsaTranslator.Output;

namespace Eclipse.Logbook.Mvc.Model
{
    public class RodsOutputModel
    {
        public FmcsaDocument Document { get; set; }
    }
}
