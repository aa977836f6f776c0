/*
 * Forwards reward redemptions, points transfers, annuity requests, a phone registry update and
 * top-redeemed queries to PelretiaCentral, awaiting each call inside a try block. Most methods
 * catch any exception, log only its message and return null, so callers must treat a null result
 * as failure rather than expect an exception. TransferClubPremier instead rethrows a BLException
 * but swallows other errors. EditTelephone logs and rethrows every exception.
 */
using VelreTo.BL.Exceptions;
using VelreTo.Source.Models.Member;
using VelreTo.Source.Models.Rewards;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace VelreTo.BL
{
    public abstract partial class BaseAppService : IIGSService
    {
        public async Task<ConfirmationRewards> ShoppingCartPoints(ShoppingCart cart)
        {
            // Stays null if the awaited call throws, and that null is what the caller receives.
            ConfirmationRewards result=null;
            try
            {
                result= await PelretiaCentral.ShoppingCartPoints(cart);
            }
            catch (Exception ex)
            {
                // Only the message is logged; the exception type and stack trace are not recorded.
                Log(ex.Message);
            }
            return result;
        }


        /// <summary>
        /// contactId and memberNumber are passed through unchecked, so null or empty values reach
        /// PelretiaCentral as given.
        /// </summary>
        public async Task<ConfirmationRewards> ShoppingCartCombined(ShoppingCart cart,string contactId,string memberNumber)
        {
            ConfirmationRewards result = null;
            try
            {
                result = await PelretiaCentral.ShoppingCartCombined(cart, contactId, memberNumber);
            }
            catch (Exception ex)
            {
                Log(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// points is forwarded as is; zero or negative amounts are not checked here.
        /// </summary>
        public async Task<ConfirmationRewards> ShoppingCartAmazon(int points, string memberNumber, string productId)
        {
            ConfirmationRewards result = null;
            try
            {
                result = await PelretiaCentral.ShoppingCartAmazon(points,memberNumber,productId);
            }
            catch (Exception ex)
            {
                Log(ex.Message);
            }
            return result;
        }

        public async Task<ConfirmationRewards> TransferClubPremier(TransferRequest request)
        {
            // Null here means either a swallowed non-business error or a null returned by
            // PelretiaCentral.
            ConfirmationRewards result=null;
            try
            {
                result = await PelretiaCentral.TransferClubPremier(request);
            }
            catch (BLException blex) {
                // The prefix marks business-layer failures for this transfer in the log before the
                // exception is rethrown to the caller.
                Log("[ClubPremier Error]: "+blex.Message);
                throw blex;
            }
            catch (Exception ex)
            {
                // Any other failure is swallowed, so the caller gets null instead of an exception.
                Log(ex.Message);
            }
            return result;
        }

        public async Task<ConfirmationRewards> TransferRenvaRex(TransferRequest request)
        {
            ConfirmationRewards result = null;
            try
            {
                result = await PelretiaCentral.TransferRenvaRex(request);
            }
            catch (Exception ex)
            {
                Log(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Unlike ShoppingCartCombined, no contactId is sent; only the annuity and memberNumber are
        /// forwarded.
        /// </summary>
        public async Task<ConfirmationRewards> AnnuityPoints(Annuity request,string memberNumber)
        {
            ConfirmationRewards result = null;
            try
            {
                result = await PelretiaCentral.AnnuityPoints(request, memberNumber);
            }
            catch (Exception ex)
            {
                Log(ex.Message);
            }
            return result;
        }

        public async Task<ConfirmationRewards> AnnuityCombined(Annuity request, string memberNumber)
        {
            ConfirmationRewards result = null;
            try
            {
                result = await PelretiaCentral.AnnuityCombined(request, memberNumber);
            }
            catch (Exception ex)
            {
                Log(ex.Message);
            }
            return result;
        }


        public async Task<ConfirmationRewards> Aadvantage(TransferPoints transferPoints, string contactId, string memberNumber)
        {
            ConfirmationRewards result = null;
            try
            {
                result = await PelretiaCentral.Aadvantage(transferPoints, contactId, memberNumber);
            }
            catch (Exception ex)
            {
                Log(ex.Message);
            }
            return result;
        }


        public async Task<ConfirmationRewards> AadvantageCombined(TransferPoints transferPoints, string contactId, string memberNumber)
        {
            ConfirmationRewards result = null;
            try
            {
                result = await PelretiaCentral.AadvantageCombined(transferPoints, contactId,memberNumber);
            }
            catch (Exception ex)
            {
                Log(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// The work is done by SantanderRegistry. With no return value, the rethrown exception is
        /// the only failure signal.
        /// </summary>
        public async Task EditTelephone(SantanderRequest request)
        {
            try
            {
                await PelretiaCentral.SantanderRegistry(request);
            }
            catch (Exception ex)
            {
                Log("EditTelephone Error:"+ex.Message);
                // Unlike most methods here, the exception propagates after logging, so callers
                // must handle it.
                throw ex;
            }
        }

        public async Task<List<GenericItemRewards>> GetTop3Redeemed()
        {
            // A caller cannot tell a swallowed failure from a null returned by PelretiaCentral.
            // Both arrive as null.
            List<GenericItemRewards> result= null;
            try
            {
                result = await PelretiaCentral.GetTop3Redeemed();
            }
            catch (Exception ex)
            {
                Log(ex.Message);
            }
            return result;
        }

        public async Task<List<GenericItemRewards>> GetTop3RedeemedByMember(string memberNumber)
        {
            List<GenericItemRewards> result = null;
            try
            {
                // Same flow as GetTop3Redeemed, with memberNumber passed through unchecked.
                result = await PelretiaCentral.GetTop3RedeemedByMember(memberNumber);
            }
            catch (Exception ex)
            {
                Log(ex.Message);
            }
            return result;
        }
    }
}
