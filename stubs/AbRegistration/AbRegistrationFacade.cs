// Stand-in for the maker's registration and licence service, which is not served and is not rebuilt:
// no user is signed in, and the licence server always refuses.
using AbCommons.Models;

namespace AbRegistration
{
    public static class AbRegistrationFacade
    {
        public static string GetUserEmail() => null;

        public static bool IsLicenceValid(AppInformation appInformation) => false;
    }
}
