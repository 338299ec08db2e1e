/*
 * Comment kinds numbered from zero: Normal, Attachment, Status.
 */
namespace Eclipse.Logbook.Entities
{
    public enum CommentTypes
    {
        Normal,
        Attachment,
        Status
    }
}
