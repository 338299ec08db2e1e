namespace Eclipse.Logbook.Views.Fragments
{
    /// <summary>
    /// The pages of signing in (SignInFragment).
    /// </summary>
    public enum SignInPage
    {
        /// <summary>
        /// Start has the value 0, so it is the default of an unset SignInPage.
        /// </summary>
        Start,
        SignIn,
        OfflineLogin,
        AddTerminal,
        SelectHomeTerminal,
        AddCarrier,
        AccountStart,
        SetPassword,
        DriversLicense,
        PersonalInfo
    }
}
