/*
 * Sends REST calls identified by a DalverexService value over HttpClient and turns each response
 * into a typed result or an exception. The protected Get, Post, Put and Delete helpers add an
 * optional query string and pass to AsyncRequest. AsyncRequest builds the HttpRequestMessage, sets
 * Accept-Language from the caller's locale, adds an optional API-Version header and attaches a
 * Bearer token from DALVEREXService storage, fetching a new token first when the stored one
 * expires within five minutes. Most calls go through the shared RestClient with a 45-second limit,
 * while four purchase and booking calls get their own client with 120 seconds. Successful bodies
 * are deserialized with Newtonsoft.Json, and chosen status and service pairs become GigyaRS or
 * SignupResponse objects carrying a status code, or BLException with a localized message; any
 * other failure becomes an HttpRequestException, and every exception is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using static VelreTo.DALVEREXAppCore;
using VelreTo.BL.Exceptions;
using VelreTo.I18n;
using VelreTo.Source.Models;
using Newtonsoft.Json;

namespace VelreTo.BL.WS
{
    using DalverexService = PelretiaCentralWebService.DalverexService;

    /// <summary>
    /// Abstract base for service classes, which reach the network only through the protected
    /// request helpers below; they all funnel into the single private AsyncRequest.
    /// </summary>
    public abstract class GenericWebService
    {
        /// <summary>
        /// Holds whichever client the HttplicentAccount getter built most recently; nothing else in
        /// this class assigns it.
        /// </summary>
        private HttpClient _httpClient;

        /// <summary>
        /// Shared client created once per instance in the constructor and used by AsyncRequest for
        /// every service method outside the four long-running purchase and booking calls.
        /// </summary>
        protected HttpClient RestClient { get; set; }

        protected TimeSpan Timeout { get; set; }
        
        /// <summary>
        /// Each read builds a brand-new HttpClient with a fresh handler, stores it in _httpClient
        /// and returns it, so two reads give two different clients.
        /// </summary>
        public HttpClient HttplicentAccount
        {
            get
            {
                _httpClient = new HttpClient(new HttpClientHandler());
                return _httpClient;
            }
        }

        /// <summary>
        /// Chains to the timeout constructor with TimeSpan.Zero, so RestClient is set up the same
        /// way for both constructors.
        /// </summary>
        protected GenericWebService()
            : this(TimeSpan.Zero)
        {
        }

        protected GenericWebService(TimeSpan timeout)
        {
            RestClient = new HttpClient();
            // Fixed 45-second limit for calls sent through RestClient; when it is exceeded,
            // SendAsync raises TaskCanceledException, which AsyncRequest logs and rethrows.
            RestClient.Timeout = TimeSpan.FromSeconds(45);
        }

        #region Http Request Methods

        /// <summary>
        /// Only GET forwards apiVersion to AsyncRequest, so it is the only verb here that can send
        /// the API-Version header.
        /// </summary>
        protected async Task<T> GetAsyncRequest<T>(DalverexService serviceMethod, string apiResource, string locale, Dictionary<string, string> requestParams = null, string apiVersion = null)
        {
            try
            {
                if (requestParams != null)
                {
                    // Joins the pairs in the dictionary's enumeration order without URL encoding,
                    // so keys and values must already be encoded; a null value writes just the
                    // key, e.g. {a:"1", b:null} gives "a=1&b".
                    StringBuilder queryParamsBuilder = new StringBuilder();
                    for (int i = 0; i < requestParams.Count; i++)
                    {
                        queryParamsBuilder.Append(requestParams.ElementAt(i).Key);

                        if (requestParams.ElementAt(i).Value != null)
                        {
                            queryParamsBuilder.Append("=" + requestParams.ElementAt(i).Value);
                        }

                        if (i < requestParams.Count - 1)
                        {
                            queryParamsBuilder.Append("&");
                        }
                    }

                    // apiResource must already be an absolute URL with no query part; an empty but
                    // non-null dictionary still appends a lone "?".
                    apiResource = apiResource + "?" + queryParamsBuilder;
                }

                // Awaited inside the try so that any exception from AsyncRequest reaches the catch
                // below before going to the caller.
                return await AsyncRequest<T>(serviceMethod, apiResource, HttpMethods.GET, null, locale, apiVersion);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Not async: it builds the query string in the same way as GetAsyncRequest and returns
        /// AsyncRequest's task directly, so request errors surface only when the caller awaits; no
        /// API version is passed.
        /// </summary>
        protected Task<T> PostAsyncRequest<T>(
            DalverexService serviceMethod,
            string apiResource,
            string currentLang,
            HttpContent content = null,
            Dictionary<string,string> requestParams = null)
        {
            if(requestParams != null)
            {
                StringBuilder queryParamsBuilder = new StringBuilder();
                for(int i = 0; i < requestParams.Count; i++)
                {
                    queryParamsBuilder.Append(requestParams.ElementAt(i).Key);

                    if(requestParams.ElementAt(i).Value != null)
                    {
                        queryParamsBuilder.Append("=" + requestParams.ElementAt(i).Value);
                    }

                    if(i < requestParams.Count - 1)
                    {
                        queryParamsBuilder.Append("&");
                    }
                }

                apiResource = apiResource + "?" + queryParamsBuilder;
            }

            return AsyncRequest<T>(serviceMethod, apiResource, HttpMethods.POST, content, currentLang);
        }

        /// <summary>
        /// Takes no query parameters; apiResource is sent as given, with the optional body attached
        /// to the DELETE request.
        /// </summary>
        protected Task<T> DeleteAsyncRequest<T>(
            DalverexService serviceMethod,
            string apiResource,
            string currentLang,
            HttpContent content)
        {
            return AsyncRequest<T>(serviceMethod, apiResource, HttpMethods.DELETE, content, currentLang);
        }

        /// <summary>
        /// Same query-string building as GetAsyncRequest, then a PUT carrying the optional body; no
        /// API version is passed.
        /// </summary>
        protected async Task<T> PutAsyncRequest<T>(
            DalverexService serviceMethod,
            string apiResource,
            string currentLang,
            HttpContent content = null,
            Dictionary<string,string> requestParams = null)
        {
            try
            {
                if(requestParams != null)
                {
                    StringBuilder queryParamsBuilder = new StringBuilder();
                    for(int i = 0; i < requestParams.Count; i++)
                    {
                        queryParamsBuilder.Append(requestParams.ElementAt(i).Key);

                        if(requestParams.ElementAt(i).Value != null)
                        {
                            queryParamsBuilder.Append("=" + requestParams.ElementAt(i).Value);
                        }

                        if(i < requestParams.Count - 1)
                        {
                            queryParamsBuilder.Append("&");
                        }
                    }

                    apiResource = apiResource + "?" + queryParamsBuilder;
                }
                return await AsyncRequest<T>(serviceMethod, apiResource, HttpMethods.PUT, content, currentLang);

            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Core of every call: build the request, add headers and token, send, time it, then map
        /// the status code and service method to a return value or an exception. T must be a type
        /// that the special-case GigyaRS or SignupResponse objects can be cast to whenever those
        /// branches apply.
        /// </summary>
        private async Task<T> AsyncRequest<T>(
            DalverexService serviceMethod,
            string apiResource,
            HttpMethods method,
            HttpContent content,
            string currentLang,
            string apiVersion = null)
        {
            HttpResponseMessage response = null;
            HttpRequestMessage request = null;
            Stopwatch callTimer = new Stopwatch();

            try
            {
                // new Uri(apiResource) throws for a relative or malformed address; that exception
                // is logged and rethrown by the last catch.
                switch(method)
                {
                    case HttpMethods.POST:
                        request = new HttpRequestMessage
                        {
                            RequestUri = new Uri(apiResource),
                            Method = HttpMethod.Post,
                            Content = content
                        };
                        break;
                    case HttpMethods.DELETE:
                        request = new HttpRequestMessage
                        {
                            RequestUri = new Uri(apiResource),
                            Method = HttpMethod.Delete,
                            Content = content
                        };
                        break;
                    case HttpMethods.PUT:
                        request = new HttpRequestMessage
                        {
                            RequestUri = new Uri(apiResource),
                            Method = HttpMethod.Put,
                            Content = content ?? null
                        };
                        break;
                    default:
                        request = new HttpRequestMessage
                        {
                            RequestUri = new Uri(apiResource),
                            Method = HttpMethod.Get
                        };
                        break;
                }

                // Any locale string containing "es", such as "es-MX", selects the Spanish-first
                // header; every other value gets English first. A null currentLang throws here
                // before anything is sent.
                if(currentLang.Contains("es"))
                {
                    request.Headers.AcceptLanguage.TryParseAdd("es-MX,es;q=0.8,en;q=0.6");
                    Log("[WebService][" + method + "][" + serviceMethod + "] Language used: es-MX,es;q=0.8,en;q=0.6");
                }
                else
                {
                    request.Headers.AcceptLanguage.TryParseAdd("en-US,en;q=0.8,es;q=0.6");
                    Log("[WebService][" + method + "][" + serviceMethod + "] Language used: en-US,en;q=0.8,es;q=0.6");
                }

                // The header is added only when a version is given, which only GetAsyncRequest
                // does.
                if(!string.IsNullOrEmpty(apiVersion))
                {
                    request.Headers.Add("API-Version", apiVersion);
                    Log("[WebService] Current API-Version used: " + apiVersion);
                }

                // With no stored token, the request goes out without an Authorization header.
                if(!string.IsNullOrEmpty(DALVEREXService.RetrieveData("token"))) {
                    // Takes the second dot-separated segment of the stored token, the JWT payload;
                    // a token with no dot throws IndexOutOfRangeException.
                    var payloadOfToken = DALVEREXService.RetrieveData("token").Split('.')[1];
                    // Turns base64url into standard base64 and pads to a multiple of four, e.g. a
                    // 10-character payload becomes 4 * ((10 + 3) / 4) = 12 characters with two '='
                    // added.
                    payloadOfToken = payloadOfToken.Replace('-', '+').Replace('_', '/').PadRight(4 * ((payloadOfToken.Length + 3) / 4), '=');
                    var decodedJson = Convert.FromBase64String(payloadOfToken);
                    ExpirationToken expiraTokenString = JsonConvert.DeserializeObject<ExpirationToken>(Encoding.UTF8.GetString(decodedJson, 0, decodedJson.Length), new JsonSerializerSettings());

                    // Expiration is read as seconds since the Unix epoch, e.g. 1,000,000 seconds
                    // lands on 12 January 1970 13:46:40.
                    DateTime dateFromToken = new System.DateTime(1970, 1, 1);
                    dateFromToken = dateFromToken.AddSeconds(expiraTokenString.Expiration);

                    // Refreshes when the token is already expired or has less than five minutes
                    // left: the stored token is deleted, GetToken is awaited, and the newly stored
                    // value is attached, so the call never starts with a token that is about to
                    // lapse.
                    if(dateFromToken < DateTime.UtcNow.AddMinutes(5))
                    {
                            DALVEREXService.DeleteDataByKey("token");
                            await DALVEREXService.GetToken();
                            string token = DALVEREXService.RetrieveData("token");
                            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                            Log("[WebService][" + method + "][" + serviceMethod + "] New Token used");
          
                    }
                    else
                    {
                        string token = DALVEREXService.RetrieveData("token");
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                        Log("[WebService][" + method + "][" + serviceMethod + "] Current Token used");
                    }
                }

                Log("[AsyncRequest][" + method + "][" + serviceMethod + "] " + request.RequestUri);

                callTimer.Start();
                // These four calls get a new client with a 120-second limit instead of the 45
                // seconds that RestClient allows.
                if(serviceMethod == DalverexService.PURCHASEPOINTS || serviceMethod == DalverexService.BOOKINGCOMBINED || serviceMethod == DalverexService.BOOKINGPOINTS || serviceMethod == DalverexService.BOOKINGPUBLICRATE)
                {
                    response = await new HttpClient()
                    {
                        Timeout = TimeSpan.FromSeconds(120)
                    }.SendAsync(request);
                }
                else
                {
                    response = await RestClient.SendAsync(request);
                }
                callTimer.Stop();
                Log("[AsyncRequest][" + method + "][" + serviceMethod + "] Response in seconds:" + callTimer.Elapsed.TotalSeconds);

                // The body is read before any branch, so even the branches that return default(T)
                // have already consumed it.
                if(response != null && response.IsSuccessStatusCode)
                {
                    string responseMessage = await response.Content.ReadAsStringAsync();

                    // These cases return default(T) whatever the body holds: any 204 or 202, every
                    // successful RESETPASSWORD, and 201 only for SENDLOG.
                    if(response.StatusCode == HttpStatusCode.NoContent || serviceMethod == DalverexService.RESETPASSWORD || response.StatusCode == HttpStatusCode.Accepted ||
                       (response.StatusCode == HttpStatusCode.Created && serviceMethod == DalverexService.SENDLOG))
                    {
                        return default(T);
                    }
                    else if(response.StatusCode == HttpStatusCode.PartialContent && serviceMethod == DalverexService.LOGINGIGYA)
                    {
                        // For LOGINGIGYA a 206 body is deserialized as T and then marked with
                        // status 206 through a GigyaRS cast, so T must be GigyaRS or derive from
                        // it.
                        var resp = JsonConvert.DeserializeObject<T>(responseMessage, new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore,
                            MissingMemberHandling = MissingMemberHandling.Ignore
                        });
                        (resp as GigyaRS).StatusCode = (int)HttpStatusCode.PartialContent;

                        return resp;
                    }
                    else if(response.StatusCode == HttpStatusCode.ResetContent && serviceMethod == DalverexService.LOGINGIGYA)
                    {
                        // A 205 for LOGINGIGYA returns an empty GigyaRS that carries only the
                        // status code.
                        var resp = new GigyaRS();
                        resp.StatusCode = (int)HttpStatusCode.ResetContent;

                        return (T)(object)resp;
                    }
                    else if((int)response.StatusCode == 208)
                    {
                        // For status 208 only these three methods get a status-only result; any
                        // other method with 208 continues to the normal deserialization below.
                        if(serviceMethod == DalverexService.EDITPROFILE || serviceMethod == DalverexService.LOGINGIGYA)
                        {
                            JsonConvert.DeserializeObject<string>(responseMessage, new JsonSerializerSettings
                            {
                                NullValueHandling = NullValueHandling.Ignore,
                                MissingMemberHandling = MissingMemberHandling.Ignore
                            });

                            return (T)(object)new GigyaRS()
                            {
                                StatusCode = 208
                            };
                        }
                        else if(serviceMethod == DalverexService.SIGNUP)
                        {
                            return (T)(object)new VelreTo.Source.Models.SignupResponse()
                            {
                                StatusCode = 208
                            };
                        }
                    }

                    // Missing members and nulls are ignored; an empty body or the literal "null"
                    // produces null, which is returned as default(T).
                    var ret = JsonConvert.DeserializeObject<T>(responseMessage, new JsonSerializerSettings
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MissingMemberHandling = MissingMemberHandling.Ignore
                    });

                    if(ret == null)
                    {
                        return default(T);
                    }

                    return ret;
                }
                else
                {
                    // PURCHASEPOINTS with 402 throws a BLException with an empty message.
                    if((response.StatusCode == HttpStatusCode.PaymentRequired) &&
                       (serviceMethod == DalverexService.PURCHASEPOINTS)) {
                        throw new BLException(402, "");
                    }
                    else if(serviceMethod == DalverexService.POSTPAYMENT)
                    {
                            // Every failed POSTPAYMENT becomes a BLException: 409 with the
                            // localized unavailable-rooms message, and any other status with the
                            // bare code.
                            if(response.StatusCode == HttpStatusCode.Conflict)
                            {
                                throw new BLException((int)HttpStatusCode.Conflict, L10n.Localize("UnavailableRooms"));
                            }
                            else
                            {
                                throw new BLException(((int)response.StatusCode));
                            }
                    }
                    else if(response.StatusCode == HttpStatusCode.MethodNotAllowed &&
                            serviceMethod == DalverexService.LOGIN)
                    {
                        throw new BLException((int)HttpStatusCode.MethodNotAllowed, L10n.Localize("ErrorLimitRequest"));
                    }
                    else if(response.StatusCode == HttpStatusCode.MultipleChoices ||
                            response.StatusCode == HttpStatusCode.Ambiguous)
                    {
                        // MultipleChoices and Ambiguous are the same code 300; only LOGINGIGYA
                        // turns it into a GigyaRS, while other methods fall to the generic
                        // exception.
                        if(serviceMethod == DalverexService.LOGINGIGYA)
                        {
                            return (T)(object)new GigyaRS()
                            {
                                StatusCode = (int)HttpStatusCode.MultipleChoices
                            };
                        }
                    }
                    else if((response.StatusCode == HttpStatusCode.SeeOther ||
                             response.StatusCode == HttpStatusCode.RedirectMethod) &&
                            (serviceMethod == DalverexService.EDITPROFILE || serviceMethod == DalverexService.LOGINGIGYA ||
                             serviceMethod == DalverexService.UPDATEMEMBERNUMBER))
                    {
                        // For 303 on these three methods, the error body is read as GigyaRS and
                        // stamped with 303 so the caller can tell it apart from an ordinary
                        // success.
                        string responseMessage = await response.Content.ReadAsStringAsync();
                        GigyaRS eliteLogin = JsonConvert.DeserializeObject<GigyaRS>(responseMessage, new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore,
                            MissingMemberHandling = MissingMemberHandling.Ignore
                        });
                        eliteLogin.StatusCode = (int)HttpStatusCode.SeeOther;

                        return (T)(object)eliteLogin;
                    }
                    else if(response.StatusCode == HttpStatusCode.Conflict && serviceMethod == DalverexService.SIGNUP)
                    {
                        // A 409 on SIGNUP comes back as a SignupResponse carrying 409 rather than
                        // as an exception.
                        return (T)(object)new VelreTo.Source.Models.SignupResponse()
                        {
                            StatusCode = (int)HttpStatusCode.Conflict
                        };
                    }
                    else if(response.StatusCode == HttpStatusCode.PreconditionFailed)
                    {
                        // For 412, LOGINGIGYA returns a SignupResponse with the status, two
                        // methods throw localized BLExceptions, and every other method falls
                        // through to the generic exception.
                        switch(serviceMethod)
                        {
                            case DalverexService.LOGINGIGYA:
                                return (T)(object)new VelreTo.Source.Models.SignupResponse()
                                {
                                    StatusCode = (int)HttpStatusCode.PreconditionFailed
                                };
                            case DalverexService.SETVIRTUALSTOREREQUEST:
                                throw new BLException((int)HttpStatusCode.PreconditionFailed, L10n.Localize("ERR_ExpressCheckOutNoCredit"));
                            case DalverexService.GETPRECHECKIN:
                                throw new BLException((int)HttpStatusCode.PreconditionFailed, L10n.Localize("NoPrecheckinFound"));
                        }
                    }
                    else if(response.StatusCode == HttpStatusCode.Forbidden &&
                            serviceMethod == DalverexService.GETPRECHECKIN)
                    {
                        throw new BLException((int)HttpStatusCode.Forbidden, L10n.Localize("DisablePrecheckIn"));
                    }
                    else if(serviceMethod == DalverexService.AUTHORIZEPRECHECKIN)
                    {
                        // Statuses not listed in this switch fall through to the
                        // HttpRequestException below.
                        switch(response.StatusCode)
                        {
                            case HttpStatusCode.NotAcceptable:
                                throw new BLException((int)HttpStatusCode.NotAcceptable, L10n.Localize("ErrorUnablePreCheckInService"));
                            case HttpStatusCode.PreconditionFailed:
                                throw new BLException((int)HttpStatusCode.PreconditionFailed, L10n.Localize("ErrorUnableToSelectYourRoom"));
                            case HttpStatusCode.Conflict:
                                throw new BLException((int)HttpStatusCode.Conflict, L10n.Localize("ErrorUnableToSelectYourRoomPreAssign"));
                        }
                    }
                    else if(response.StatusCode == HttpStatusCode.PaymentRequired && serviceMethod == DalverexService.SETEXPRESSCHECKOUT)
                    {
                        throw new BLException((int)HttpStatusCode.PaymentRequired, L10n.Localize("ERR_ExpressCheckOutNoCredit"));
                    }
                    else if(response.StatusCode == (HttpStatusCode)421 && serviceMethod == DalverexService.TRANSFERCLUBPREMIER)
                    {
                        throw new BLException(421, L10n.Localize("ErrorClubPremier"));
                    }

                    // Catch-all for failures not mapped above, e.g. a 404 gives "Code =>: NotFound
                    // - Message =>: Not Found".
                    throw new HttpRequestException(
                                            "Code =>: " + response.StatusCode + " - Message =>: " + response.ReasonPhrase);
                }
            }
            catch(BLException ex)
            {
                // Each catch logs a message naming its exception type together with the method and
                // service, then rethrows the same exception object, so callers still see the
                // original type.
                Log("[AsyncRequest][" + method + "][" + serviceMethod + "] BLException caught: " + ex.Message);
                throw ex;
            }
            catch(HttpRequestException ex)
            {
                Log("[AsyncRequest][" + method + "][" + serviceMethod + "] HttpRequestException caught: " + ex.Message);
                throw ex;
            }
            catch(TaskCanceledException ex)
            {
                // HttpClient reports an exceeded Timeout as TaskCanceledException, so this handler
                // covers both the 45-second and the 120-second limits.
                Log("[AsyncRequest][" + method + "][" + serviceMethod + "] Timeout Reached - Request canceled.");

                throw ex;
            }
            catch(JsonSerializationException ex)
            {
                Log("[AsyncRequest][" + method + "][" + serviceMethod + "] Json parsing exception:" + ex.Message);

                throw ex;
            }
            catch(AggregateException ex)
            {
                Log("[AsynqRequest][" + method + "][" + serviceMethod + "] Aggregate Exception: " + ex.Message);
                throw ex;
            }
            catch(Exception ex)
            {
                Log("[AsyncRequest][" + method + "][" + serviceMethod + "] Exception caught:" + ex.Message);
                throw ex;
            }
        }

        #endregion

        /// <summary>
        /// Receives every trace string built in AsyncRequest, such as the chosen language, which
        /// token was used, the URI and the elapsed seconds.
        /// </summary>
        public void Log(string msg)
        {
        }

        /// <summary>
        /// Tells AsyncRequest's switch which HttpMethod to build; each public helper passes its
        /// fixed value.
        /// </summary>
        public enum HttpMethods
        {
            GET, POST, PUT, DELETE, OPTIONS
        }
    }
}
