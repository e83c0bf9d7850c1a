using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Shared.Source.Api.Support
{
	public static class HttpClientExtensions
	{
		/// <summary>
		/// Posts the body as JSON, with the access token when one is given, and reads the JSON object
		/// answered with any status. A refused connection throws NetworkException NoNetworkConnection,
		/// a timeout ServerTimeout, an answer that is no JSON object UnexpectedResponse.
		/// </summary>
		public static async Task<(HttpStatusCode Status, JObject Json)> PostJsonAsync(this HttpClient client, string url, object body, string accessToken = null)
		{
			var request = new HttpRequestMessage(HttpMethod.Post, url)
			{
				Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")
			};
			if (accessToken != null)
			{
				request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
			}

			HttpResponseMessage response;
			string text;
			try
			{
				response = await client.SendAsync(request);
				text = await response.Content.ReadAsStringAsync();
			}
			catch (HttpRequestException e)
			{
				throw new NetworkException(NetworkException.ExceptionType.NoNetworkConnection, e.Message, e);
			}
			catch (OperationCanceledException e)
			{
				throw new NetworkException(NetworkException.ExceptionType.ServerTimeout, e.Message, e);
			}

			try
			{
				// Numbers are read as decimals and dates are left as text, so the models get them as sent.
				var json = JsonConvert.DeserializeObject<JObject>(text, new JsonSerializerSettings
				{
					FloatParseHandling = FloatParseHandling.Decimal,
					DateParseHandling = DateParseHandling.None
				});
				return json == null
					? throw new NetworkException(NetworkException.ExceptionType.UnexpectedResponse, $"{(int)response.StatusCode}: empty answer")
					: (response.StatusCode, json);
			}
			catch (JsonException e)
			{
				throw new NetworkException(NetworkException.ExceptionType.UnexpectedResponse, $"{(int)response.StatusCode}: {e.Message}", e);
			}
		}
	}
}
