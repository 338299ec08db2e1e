namespace Eclipse.Logbook.Application.Controller
{
    /// <summary>The pages of activating, upgrading or detaching a Scout ELD (ActivateScoutController, ActivateFragment).</summary>
    public enum ActivatePages
    {
        Start,
        Add,
        AddTruck,
        Update,
        UpdateTruck,
        Download,
        GetActivationFile,
        Upgrade,
        ActivateDevice,
        Attached,
        Detach,
        Done,
        CompleteOrFailed
    }
}
