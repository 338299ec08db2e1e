/*
 * Holds a content string with a FluxFileId; the string constructor leaves the id at zero.
 */
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Extensions;

namespace Eclipse.Logbook.Application.Models.Files
{
    public class FluxContentModel
    {
        public FluxContentModel() { }

        public FluxContentModel(string content)
        {
            this.Content = content;
        }

        public string Content { get; set; }

        public int FluxFileId { get; set; }
    }
}
