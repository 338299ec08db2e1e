namespace Eclipse.Logbook.Types
{
    /// <summary>The navigation areas an EsNavigateArgs names.</summary>
    public enum EsNavAreas
    {
    }
}
