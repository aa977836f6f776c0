using VelreTo.BL.Exceptions;
using VelreTo.Settings;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.MyStay;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VelreTo.BL
{
    /// <summary>
    /// Represents a service that call the inncist services
    /// </summary>
    public abstract partial class BaseAppService : IIGSService
    {
        /// <summary>
        /// Implements the members from the IDalverexService
        /// </summary>
        /// <param name="points"></param>
        /// <param name="groupCode"></param>
        /// <returns></returns>
        public async Task<CalculatePoints> CalculatePoints(string groupCode, int points)
        {
            CalculatePoints output = null;
            try
            {
                output = await PelretiaCentral.CalculatePoints(groupCode, points);
            }
            catch (Exception exc)
            {
                this.Log("CalculatePoints Error:" + exc.Message);
                throw exc;
            }

            return output;
        }

        public async Task<PointsResponse> PurchasePoints(PointsRQ points, string groupCode)
        {
            PointsResponse output = null;
            try
            {
                output = await PelretiaCentral.PurchasePoints(points, groupCode);
            }
            catch (BLException blError)
            {
                this.Log("PurchasePoints BleError:" + blError.Message);
                throw blError;
            }
            catch (Exception exc)
            {
                this.Log("PurchasePoints Error:" + exc.Message);
                throw exc;
            }

            return output;
        }

        public async Task<List<MinibarCategory>> GetMinibarCategories(string hotelCode, string brandCode, string groupCode)
        {
            List<MinibarCategory> output = null;
            try
            {
                output = await PelretiaCentral.GetMinibarCategories(hotelCode, brandCode, groupCode);
            }
            catch (Exception)
            {
            }

            return output;
        }

        public async Task<RequestConfirmation> SetMinibarRequest(  string hotelCode, string brandCode, string groupCode, string description
                                                                 , double price, int quantity, string pmsCode, string roomId, string surname, string comments
                                                                 , string currency, DateTime date, DateTime time)
        {
            RequestConfirmation output = null;
            try
            {
                output = await PelretiaCentral.SetMinibarRequest(hotelCode, brandCode, groupCode, description, price, quantity, pmsCode, roomId, surname, comments, currency, date, time);

            }
            catch (BLException blexc)
            {
                this.Log("[SetMinibarRequest Error]: " + blexc.Message);
                throw blexc;
            }
            catch (Exception exc)
            {
                this.Log("SetMinibarRequest Error:" + exc.Message);
                throw exc;
            }

            return output;
        }

        public async Task<List<LaundryCategory>> GetLaundryCategories(string hotelCode, string brandCode, string groupCode)
        {
            List<LaundryCategory> output = null;
            try
            {
                output = await PelretiaCentral.GetLaundryCategories(hotelCode, brandCode, groupCode);
            }
            catch (Exception)
            {
            }

            return output;
        }

        public async Task<RequestConfirmation> SetLaundryRequest(  string hotelCode, string brandCode, string groupCode, string description, string price, int quantity, string pmsCode
                                                                 , string roomId, string surname, string comments, string currency, DateTime date, DateTime time)
        {
            RequestConfirmation output = null;
            try
            {
                output = await PelretiaCentral.SetLaundryRequest(hotelCode, brandCode, groupCode, description, price, quantity, pmsCode, roomId, surname, comments, currency, date, time);
            }
            catch (BLException blexc)
            {
                this.Log("[SetLaundryRequest Error]: " + blexc.Message);
                throw blexc;
            }
            catch (Exception exc)
            {
                this.Log("SetLaundryRequest Error:" + exc.Message);
                throw exc;
            }

            return output;
        }
    }
}
