/*
 * Implements part of IIGSService on the abstract BaseAppService by forwarding each call to another
 * member (GetUser, EditTelephone, GetAppConfiguration, AddNotificationDevice,
 * PelretiaCentral.GetBrands) and returning its awaited result unchanged, with no checks or
 * transformation of its own.
 */
using VelreTo.Source.Models;
using VelreTo.Source.Models.Booking;
using VelreTo.Source.Models.Gigya;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.Member;
using VelreTo.Source.Models.MyStay;
using VelreTo.Source.Models.Rewards;
using VelreTo.Source.Models.Statement;
using VelreTo.Source.Models.TripAdvisor;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VelreTo.BL
{
    public abstract partial class BaseAppService : IIGSService
    {
        public async Task<UserGigya> GetUserGigya(string email)
        {
            var res = await GetUser(email);

            return res;
        }

        /// <summary>
        /// The whole request is forwarded to EditTelephone, so registration here amounts to that
        /// telephone edit.
        /// </summary>
        public async Task SantanderRegistry(SantanderRequest request)
        {
            await EditTelephone(request);
        }

        public async Task<AppConfig> GetAppConfig()
        {
            var res = await GetAppConfiguration();

            return res;
        }

        public async Task RegisterNotificationDevice(NotificationDevice notification)
        {
            await AddNotificationDevice(notification);
        }

        /// <summary>
        /// The group code is passed through as given, without checks.
        /// </summary>
        public async Task<List<Brand>> GetBrands(string groupCode)
        {
            var res = await PelretiaCentral.GetBrands(groupCode);

            return res;
        }

    }
}
