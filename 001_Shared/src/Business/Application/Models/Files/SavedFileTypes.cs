/*
 * Kinds of saved file, with explicit values from 0 to 5.
 */
namespace Eclipse.Logbook.Application.Models.Files
{
    public enum SavedFileTypes
    {
        General = 0,
        FluxFile = 1,
        SupportAttachment = 2,
        LogTemplateImage = 3,
        LogTemplateText = 4,
        Firmware = 5

    }
}
