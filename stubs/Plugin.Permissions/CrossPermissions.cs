// Stand-in for Plugin.Permissions (not served by any registry here). Each permission starts Unknown; a request is
// answered as the device's user set it in DALVEREX_DENIED_PERMISSIONS (comma-separated Permission names, e.g.
// "Location"; those are Denied, every other one Granted) and the answer is kept for the run, as Android keeps it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Calendar,
        Camera,
        Contacts,
        Location,
        Microphone,
        Phone,
        Photos,
        Reminders,
        Sensors,
        Sms,
        Storage,
        Speech,
        LocationAlways,
        LocationWhenInUse,
        MediaLibrary
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    using Plugin.Permissions.Abstractions;

    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new PermissionsImplementation();
    }

    public class PermissionsImplementation : IPermissions
    {
        readonly Dictionary<Permission, PermissionStatus> statuses = new Dictionary<Permission, PermissionStatus>();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (statuses)
            {
                return Task.FromResult(statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Unknown);
            }
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            lock (statuses)
            {
                // Android asks for a rationale once the user has turned the permission down.
                return Task.FromResult(statuses.TryGetValue(permission, out var status) && status == PermissionStatus.Denied);
            }
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var denied = (Environment.GetEnvironmentVariable("DALVEREX_DENIED_PERMISSIONS") ?? string.Empty)
                .Split(',').Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
            var results = new Dictionary<Permission, PermissionStatus>();
            lock (statuses)
            {
                foreach (var permission in permissions)
                {
                    if (!statuses.TryGetValue(permission, out var status) || status != PermissionStatus.Granted)
                    {
                        status = denied.Any(d => string.Equals(d, permission.ToString(), StringComparison.OrdinalIgnoreCase))
                            ? PermissionStatus.Denied : PermissionStatus.Granted;
                        statuses[permission] = status;
                    }
                    results[permission] = status;
                }
            }
            return Task.FromResult(results);
        }
    }
}
