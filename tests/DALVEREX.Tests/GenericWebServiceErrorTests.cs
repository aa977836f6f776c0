using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using VelreTo.BL;
using VelreTo.BL.Exceptions;
using VelreTo.BL.WS;
using VelreTo.I18n;
using VelreTo.Source.Models.DALVEREX;
using Xamarin.Forms;
using Xunit;

namespace DALVEREX.Tests
{
    /// <summary>
    /// How GenericWebService turns an HTTP error status into the exception the screens catch
    /// (PaymentProcessing reads BLException.ErrorCode: 409 = rooms taken, anything else = payment failed).
    /// </summary>
    public class GenericWebServiceErrorTests
    {
        class AppService : BaseAppService
        {
            public override bool IsGpsEnabled()
            {
                return false;
            }
        }

        class EnglishLocale : ILocale
        {
            public string GetCurrent()
            {
                return "en-US";
            }

            public void SetLocale()
            {
            }

            public void SetLocale(string netLocale)
            {
            }
        }

        public GenericWebServiceErrorTests()
        {
            new Application();
            DependencyService.RegisterSingleton<IIGSService>(new AppService());
            DependencyService.RegisterSingleton<ILocale>(new EnglishLocale());
        }

        [Theory]
        [InlineData(409, "The rooms are no longer available.")]
        [InlineData(500, null)]
        public async Task PostPayment_error_status_becomes_BLException_with_that_code(int status, string message)
        {
            using (var server = new OneStatusServer(status))
            {
                var service = new PelretiaCentralWebService(server.BaseUrl, TimeSpan.FromSeconds(45));

                var ex = await Assert.ThrowsAsync<BLException>(() => service.PostPayment(new PaymentPrecheckIn()));

                Assert.Equal(status, ex.ErrorCode);
                if (message != null)
                {
                    Assert.Equal(message, ex.Message);
                }
                Assert.Equal("POST /PreCheckIn/PostPayment", server.LastRequest);
            }
        }

        [Fact]
        public async Task Error_status_without_a_rule_becomes_HttpRequestException()
        {
            using (var server = new OneStatusServer(500))
            {
                var service = new PelretiaCentralWebService(server.BaseUrl, TimeSpan.FromSeconds(45));

                var ex = await Assert.ThrowsAsync<HttpRequestException>(() => service.GetStates("MEX"));

                Assert.Contains("InternalServerError", ex.Message);
                Assert.StartsWith("GET /DALVEREX/Regions/States", server.LastRequest);
            }
        }

        /// <summary>A loopback HttpListener that answers every request with one status code.</summary>
        class OneStatusServer : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            readonly int status;

            public OneStatusServer(int status)
            {
                this.status = status;
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                BaseUrl = "http://127.0.0.1:" + port + "/";
                listener.Prefixes.Add(BaseUrl);
                listener.Start();
                Task.Run(Serve);
            }

            public string BaseUrl { get; private set; }

            public string LastRequest { get; private set; }

            async Task Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    LastRequest = context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery;
                    context.Response.StatusCode = status;
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                listener.Close();
            }
        }
    }
}
