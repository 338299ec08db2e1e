namespace Eclipse.Logbook.Security
{
    /// <summary>
    /// The current user, as the older entities name it: the same session as LogbookSession.Current.
    /// </summary>
    public static class UserContext
    {
        public static LogbookSession Current
        {
            get { return LogbookSession.Current; }
        }
    }
}
