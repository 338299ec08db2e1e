/*
 * User kinds: Driver is 0, Company is 1, Admin is 2.
 */
namespace Eclipse.Logbook.Application.Models.Login
{
    public enum UserTypes
    {
        Driver = 0,
        Company = 1,
        Admin = 2
    }
}
