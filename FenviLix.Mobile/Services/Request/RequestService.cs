/*
 * Wraps HTTP GET, POST and PUT calls to a JSON backend. Every public call builds a client through
 * CreateHttpClient and sends the request. It then passes the response to HandleResponse, which
 * turns any non-success status into an exception, and only after that deserializes the body into
 * the caller's type with one shared set of serializer settings. The single-type Post and Put
 * overloads forward to the two-type versions, using the same type for what is sent and what is
 * read back.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using FenviLix.Mobile.CustomExceptions;
using FenviLix.Mobile.Helpers;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace FenviLix.Mobile.Services.Request
{
    public class RequestService : IRequestService
    {
        /// <summary>
        /// Shared by every serialize and deserialize call, so JSON property casing, date handling
        /// and enum format stay the same in both directions.
        /// </summary>
        private readonly JsonSerializerSettings _serializerSettings;

        public RequestService()
        {
            // Properties become camelCase and dates are handled as UTC. Null properties are left
            // out when serializing, and the converter added below writes enums as their names
            // rather than as numbers.
            _serializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                NullValueHandling = NullValueHandling.Ignore
            };
            _serializerSettings.Converters.Add(new StringEnumConverter());
        }

        /// <summary>
        /// Every call builds a new HttpClient and disposes of it with its response; the token is
        /// used only when it is not empty.
        /// </summary>
        public async Task<TResult> GetAsync<TResult>(string uri, string token = "")
        {
            using HttpClient httpClient = CreateHttpClient(token);
            using var response = await httpClient.GetAsync(uri);

            await HandleResponse(response);
            var serialized = await response.Content.ReadAsStringAsync();
            // Deserialization runs through Task.Run, so parsing a large body happens off the
            // calling thread.
            return await Task.Run(() => JsonConvert.DeserializeObject<TResult>(serialized, _serializerSettings));
        }

        public Task<TResult> PostAsync<TResult>(string uri, TResult data, string token = "")
        {
            return PostAsync<TResult, TResult>(uri, data, token);
        }

        public async Task<TResult> PostAsync<TRequest, TResult>(string uri, TRequest data, string token = "", string baseUri = "")
        {
            using HttpClient httpClient = CreateHttpClient(token, baseUri);
            string serialized = string.Empty;
            // A string is treated as an already-built JSON body and sent unchanged. Serializing it
            // would wrap it in quotes and escape its contents, so {"a":1} would go out as a JSON
            // string literal instead of an object.
            if (data is string)
            {
                serialized = data as string;
            }
            else
            {
                serialized = JsonConvert.SerializeObject(data, _serializerSettings);
            }
            var content = new StringContent(serialized, Encoding.UTF8, "application/json");
            using var response = await httpClient.PostAsync(uri, content);

            await HandleResponse(response);
            var responseData = await response.Content.ReadAsStringAsync();
            return await Task.Run(() => JsonConvert.DeserializeObject<TResult>(responseData, _serializerSettings));
        }

        public Task<TResult> PutAsync<TResult>(string uri, TResult data, string token = "")
        {
            return PutAsync<TResult, TResult>(uri, data, token);
        }

        /// <summary>
        /// Unlike the two-type POST, this takes no base address argument, so PUT requests always go
        /// to Constants.BaseUrl.
        /// </summary>
        public async Task<TResult> PutAsync<TRequest, TResult>(string uri, TRequest data, string token = "")
        {
            using HttpClient httpClient = CreateHttpClient(token);
            string serialized = await Task.Run(() => JsonConvert.SerializeObject(data, _serializerSettings));
            var content = new StringContent(serialized, Encoding.UTF8, "application/json");
            using var response = await httpClient.PutAsync(uri, content);

            await HandleResponse(response);
            var responseData = await response.Content.ReadAsStringAsync();
            return await Task.Run(() => JsonConvert.DeserializeObject<TResult>(responseData, _serializerSettings));
        }

        // Methodos privados helpers
        private HttpClient CreateHttpClient(string token = "", string uri = "")
        {
            var httpClient = new HttpClient();

            // Only an empty string selects Constants.BaseUrl. Relative paths such as "/api/..."
            // passed to Get, Post or Put are then resolved against this base address.
            uri = uri == string.Empty ? Constants.BaseUrl : uri;
            httpClient.BaseAddress = new Uri(uri);

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            if (!string.IsNullOrEmpty(token))
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            return httpClient;
        }

        private async Task HandleResponse(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                // Connectivity is checked first, so with no internet access any failed status
                // becomes NotInternetConnectionException, whatever its code.
                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    throw new NotInternetConnectionException("No posee conexión a internet, para acceder active la conexión");
                }
                var content = await response.Content.ReadAsStringAsync();
                
                if(response.StatusCode == HttpStatusCode.BadRequest)
                {
                    throw new Exception(content);
                }

                if(response.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new ItemNotFoundException("Elemento no encontrado");
                }

                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new Exception("Usuario no autorizado");
                }

                if (response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    throw new Exception("Ha ocurrido un error inseperado, por favor vuelva a intentarlo");
                }

                // Statuses 408, 504, 503 and 403 all raise ServiceUnavailableException; any status
                // not matched above falls through to an HttpRequestException carrying the response
                // body.
                if (response.StatusCode == HttpStatusCode.RequestTimeout ||
                    response.StatusCode == HttpStatusCode.GatewayTimeout ||
                    response.StatusCode == HttpStatusCode.ServiceUnavailable ||
                    response.StatusCode == HttpStatusCode.Forbidden)
                {
                    throw new ServiceUnavailableException("Existe un problema con la conexión, por favor vuelva a intentarlo en unos minutos");
                }

                throw new HttpRequestException(content);
            }
        }
    }
}
