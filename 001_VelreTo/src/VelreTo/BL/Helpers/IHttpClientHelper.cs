/*
 * Exposes one HttpMessageHandler, the kind of object an HttpClient is constructed with.
 */
using System.Net.Http;

namespace VelreTo.BL.Helpers
{
    public interface IHttpClientHelper
    {
        HttpMessageHandler MessageHandler { get; }
    }
}
