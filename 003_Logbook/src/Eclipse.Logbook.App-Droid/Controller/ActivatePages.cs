namespace Eclipse.Logbook.Application.Controller
{
    /// <summary>The pages of activating, upgrading or detaching a Scout ELD (ActivateScoutController, ActivateFragment).</summary>
    public enum ActivatePages
    {
        Start,
        Add,
        AddTruck = Add,
        Update,
        UpdateTruck = Update,
        Download,
        GetActivationFile = Download,
        Upgrade,
        ActivateDevice,
        Attached,
        Detach = Attached,
        Done,
        CompleteOrFailed = Done
    }
}
