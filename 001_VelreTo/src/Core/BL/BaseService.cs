using System;
using System.Collections.Generic;
using VelreTo.Source.Models;
using VelreTo.Source.Models.DALVEREX;
using VelreTo.Source.Models.MyStay;
using VelreTo.Source.Models.Benefits;
using VelreTo.BL.Exceptions;
using System.Threading.Tasks;

namespace VelreTo.BL
{
    /// <summary>
    /// Base Service
    /// Proveen los metodos necesarios para heredar y comunicarse con los webservice.
    /// </summary>
    public abstract partial class BaseAppService : IIGSService
    {
        #region Pelretia

        /// <summary>
        /// Busca las reservaciones.
        /// </summary>
        /// <returns>The search pre check in.</returns>
        /// <param name="searchPreCheckIn">Search pre check in.</param>
        public async Task<ReservationRequest> SearchPreCheckIn(SearchPreCheckIn searchPreCheckIn)
        {
            try
            {
                return await this.PelretiaCentral.SearchPreCheckIn(searchPreCheckIn);
            }
            catch (BLException bl)
            {
                this.Log("[SearchPreCheckIn Error]: " + bl.Message);
                throw bl;
            }
            catch (Exception e)
            {
                this.Log("[SearchPreCheckIn Error]: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Actualiza la reservacion del huesped
        /// </summary>
        /// <returns>The reservation.</returns>
        /// <param name="preCheckIn">Pre check in.</param>
        public async Task UpdateReservation(ReservationRequest reservation, PreCheckInModel preCheckIn)
        {
            try
            {
                await this.PelretiaCentral.UpdateReservation(reservation, preCheckIn);
            }
            catch (Exception e)
            {
                this.Log("UpdateReservation Error: " + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Autoriza el PreCheckIn
        /// </summary>
        /// <returns>The precheckin.</returns>
        /// <param name="reservation">Reservation.</param>
        /// <param name="preCheckIn">Pre check in.</param>
        public async Task AuthorizePrecheckIn(ReservationRequest reservation, PreCheckInModel preCheckIn)
        {
            try
            {
                await this.PelretiaCentral.AuthorizePrecheckIn(reservation, preCheckIn);
            }
            catch (BLException blex)
            {
                Log("[AuthorizePrecheckIn Error]: " + blex.Message);
                throw blex;
            }
            catch (Exception e)
            {
                this.Log("AuthorizePrecheckIn Error:" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Gets the rooms avaliables
        /// </summary>
        /// <returns>The rooms avaliables.</returns>
        /// <param name="brandCode">Brand code.</param>
        /// <param name="hotelCode">Hotel code.</param>
        /// <param name="pmsCode">Pms code.</param>
        /// <param name="ArrivalDate">Arrival date.</param>
        /// <param name="DepartureData">Departure data.</param>
        /// <param name="RoomType">Room type.</param>
        public async Task<List<AvailableRooms>> AvailableRoomsPreCheckIn(string groupCode, string brandCode,
                                                                    string hotelCode, string pmsCode, 
                                                                    string arrivalDate, string departureData, 
                                                                    string roomType)
        {
            
            try
            {
                return await this.PelretiaCentral.AvailableRoomsPreCheckIn(groupCode, brandCode, hotelCode,
                                                                     pmsCode, arrivalDate, departureData,
                                                                     roomType);
            }
            catch (Exception e)
            {
                this.Log("AvailableRoomsPreCheckIn Error: " + e.Message);
            }

            return null;
        }

        /// <summary>
        /// Guarda la informacion del pago local
        /// </summary>
        /// <returns>Informacion del pago</returns>
        /// <param name="paymentPrecheckIn">Payment precheck in.</param>
        public async Task<PaymentRS> PostPayment(PaymentPrecheckIn paymentPrecheckIn)
        {
            try
            {
                return await this.PelretiaCentral.PostPayment(paymentPrecheckIn);
            }
            catch (BLException ble)
            {
                this.Log("PostPayment BleError:" + ble.Message);
                throw ble;
            }
            catch (Exception e)
            {
                this.Log("PostPayment Error:" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Gets the facilities list.
        /// </summary>
        /// <returns>The facilities list.</returns>
        /// <param name="brand">Brand.</param>
        /// <param name="hotelCode">Hotel code.</param>
        /// <param name="groupCode">Group code.</param>
        public async Task<List<HotelFacilities>> GetHotelFacilities(string brand, string hotelCode,
                                                                    string groupCode)
        {
            try
            {
                return await this.PelretiaCentral.GetFacilitiesList(brand, hotelCode, groupCode);
            }
            catch (Exception e)
            {
                this.Log("GetHotelInformation Error: " + e.Message);
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Obtiene la tasa de cambio
        /// </summary>
        /// <returns>The Rate.</returns>
        /// <param name="groupCode">Group code.</param>
        /// <param name="brandCode">Brand code.</param>
        /// <param name="hotelCode">Hotel code.</param>
        public async Task<ExchangeRateHotel> GetExchangeRate(string groupCode, string brandCode, string hotelCode)
        {
            try
            {
                return await this.PelretiaCentral.GetExchangeRateHotel(groupCode, brandCode, hotelCode);
            }
            catch(Exception e)
            {
                this.Log("GetExchangeRate Error: " + e.Message);
            }

            return null;
        }

        #region Loyalty Programs
        /// <summary>
        /// Get Loyalty program details.
        /// </summary>
        /// <returns>The level details.</returns>
        /// <param name="groupCode">Group code.</param>
        /// <param name="levelId">Level identifier.</param>
        public async Task<LoyaltyLevelDetail> LoyaltyLevelDetail(string groupCode, string programCode, string levelId)
        {
            try
            {
                return await this.PelretiaCentral.LoyaltyLevelDetails(groupCode, programCode, levelId);
            }
            catch (Exception e)
            {
                this.Log("LoyaltyPrograms Error: " + e.Message);
            }

            return null;
        }
        #endregion
    }
}
