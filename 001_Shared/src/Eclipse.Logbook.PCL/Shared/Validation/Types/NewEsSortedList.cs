namespace Eclipse.Logbook.Shared.Validation.Types
{
    class NewEsSortedList
    {
    }
}
