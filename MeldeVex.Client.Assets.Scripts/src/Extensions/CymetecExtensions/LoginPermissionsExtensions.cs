/*
 * True when lp shares any bit with permission, so a combined permission matches if any one of its
 * flags is granted, and zero never matches.
 */
using MeldeVex.Client.Assets.Scripts.Services.Social;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class LoginPermissionsExtensions
    {
        public static bool HasPermission(this LoginPermissions lp, LoginPermissions permission)
        {
            return (lp & permission) != 0;
        }
    }
}
