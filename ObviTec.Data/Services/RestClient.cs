/*
 * Sends GET and POST/PUT requests with a fresh HttpClient per call and deserializes successful
 * JSON bodies into TResult. Bad base addresses, timeouts, user cancels, network errors and
 * non-success statuses come back as HttpQueryResponse values rather than exceptions. Each request
 * registers its CancellationTokenSource in a shared list while awaiting the send, and a
 * UserCanceledActionMessage cancels everything in that list at once. GET sends the cookies from
 * ICookieService, or a generated session cookie when there are none, while POST sends neither. The
 * constructor needs Resolver initialized with IJsonService and IMessagingService, and Get also
 * resolves ICookieService on every call.
 */
using ObviTec.Data.Models;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin;
using System.Text;
using System.Collections.Generic;
using ObviTec.Data.Messages;
using System.Threading;
using System.Linq;

namespace ObviTec.Data.Services
{
	public class RestClient : IRestClient
	{
		/// <summary>
		/// Used by Post; Get resolves IJsonService again on each call.
		/// </summary>
		private IJsonService _jsonService;

		/// <summary>
		/// Created lazily and then reused for the life of this instance, so every cookie-less GET
		/// it makes carries the same value.
		/// </summary>
		private string _torrovelSession;

		/// <summary>
		/// Sources of requests currently awaiting a send; locked on the list itself because
		/// requests and the cancel handler run on different threads.
		/// </summary>
		private List<CancellationTokenSource> _cancellationTokens;

		private string TorroVelSession
        {
			get
			{
				if (string.IsNullOrWhiteSpace(_torrovelSession)) {
					_torrovelSession = Guid.NewGuid().ToString();
				}

				return _torrovelSession;
			}
        }

		public RestClient()
		{
			_jsonService = Resolver.Resolve<IJsonService>();
			_cancellationTokens = new List<CancellationTokenSource>();

			SubscribeToMessages();
		}

		private void SubscribeToMessages()
        {
			var messagingService = Resolver.Resolve<IMessagingService>();
			// The handler captures this instance, so one cancel message reaches every request
			// started through it.
			messagingService.Subscribe<UserCanceledActionMessage>(this, (message) => {
				// Copied first, under the lock, because requests finishing on other threads remove
				// their sources from the list.
				List<CancellationTokenSource> cancellationTokens;
				lock (_cancellationTokens)
					cancellationTokens = _cancellationTokens.ToList();
				foreach (var cancellationToken in cancellationTokens) {
					// A token from a CancellationTokenSource reports CanBeCanceled as true, so
					// each copied source gets cancelled.
					if (cancellationToken.Token.CanBeCanceled) {
						cancellationToken.Cancel();
					}
				}
			});
        }

		public async Task<HttpQueryResponse<TResult>> Get<TResult>(HttpQueryBase query) where TResult : class
		{
			HttpQueryResponse<TResult> queryResponse = new HttpQueryResponse<TResult>();
			// Registered only around the send itself, so a cancel arriving before registration, or
			// while the body is being read, does not affect this call.
			var cts = new CancellationTokenSource();

			// Check base address sanity manually so we avoid crashes that HttpClient
			// may present us with
			Uri uriAddress = null;
			try
			{
				// A malformed or scheme-less address raises UriFormatException, a FormatException,
				// and is turned into a failed response here.
				uriAddress = new System.Uri(query.BaseAddress);
			}
			catch (FormatException ex)
			{
				ReportError(queryResponse, ex, query);
				return queryResponse;
			}

			CookieContainer cookies = new CookieContainer();
			// Resolved before the client is built; null means there are no stored cookies.
			var existingCookies = Resolver.Resolve<ICookieService>().Cookies;

			// HttpClient sends cookies from the handler's container, so cookies added to it below
			// go out with the request.
			using (var handler = new HttpClientHandler() { CookieContainer = cookies })
			using (
					var client = new HttpClient(handler)
					{
						BaseAddress = uriAddress,
						Timeout = TimeSpan.FromMilliseconds(30000)
					}
			)
			{
				if (existingCookies == null) {
					// With no stored cookies, a TorroVelSession cookie scoped to the base address
					// carries this instance's generated id.
					cookies.Add(uriAddress, new Cookie("TorroVelSession", TorroVelSession));
				} else {
					// SetCookies parses Set-Cookie header text, with several cookies separated by
					// commas, against the base address.
					cookies.SetCookies(uriAddress, existingCookies);
				}

				HttpResponseMessage responseMessage;

				// Registered just before the request, so the finally below always removes it.
				lock (_cancellationTokens)
					_cancellationTokens.Add(cts);

				try
				{
					// Query resolves against BaseAddress: a base path ending /api/ with query
					// items?id=1 gives /api/items?id=1, but without the trailing slash, api would
					// be replaced.
					responseMessage = await client.GetAsync(query.Query, cts.Token);
				}
				catch (TaskCanceledException e)
				{
					queryResponse.Success = false;
					queryResponse.StatusCode = 0;
					// HttpClient raises TaskCanceledException both for its 30-second timeout and
					// for a token cancel; only a user cancel sets this source, which tells them
					// apart.
					queryResponse.UserCanceled = cts.Token.IsCancellationRequested;

					if (!queryResponse.UserCanceled)
						queryResponse.ErrorText = "Connection timed out.";

					return queryResponse;
				}
				catch (Exception e) when (e is WebException || e is HttpRequestException)
				{
					// DNS and connection failures arrive here; the status stays 0 because no
					// response exists.
					queryResponse.Success = false;
					queryResponse.StatusCode = 0;
					queryResponse.UserCanceled = false;
					queryResponse.ErrorText = e.Message;
					return queryResponse;
				}
				finally
                {
					// Runs on success, on both caught failures and on any other exception, so a
					// finished request's source never stays in the list.
					lock (_cancellationTokens)
						_cancellationTokens.Remove(cts);
                }

				// Reached only when a response arrived; GetAsync returns statuses such as 404 or
				// 500 instead of throwing.
				queryResponse.StatusCode = (int)responseMessage.StatusCode;

				// 200 through 299 count as success; for 404, ErrorText becomes the reason phrase,
				// such as 'Not Found'.
				if (responseMessage.IsSuccessStatusCode)
				{
					string responseString = await responseMessage.Content.ReadAsStringAsync();
					queryResponse.Success = true;
					// Invalid JSON makes the Newtonsoft deserializer throw, and that exception
					// reaches the caller uncaught.
					queryResponse.Result = Resolver.Resolve<IJsonService>().DeserializeObject<TResult>(responseString);
				}
				else
				{
					queryResponse.Success = false;
					queryResponse.ErrorText = responseMessage.ReasonPhrase;
				}
			}

			return queryResponse;
		}

		public async Task<HttpQueryResponse<TResult>> Post<TModel, TResult>(HttpPostBase<TModel> query)
			where TModel : class
			where TResult : class
		{
			HttpQueryResponse<TResult> queryResponse = new HttpQueryResponse<TResult>();
			// Unlike every failure below, a method other than Post or Put throws instead of
			// returning a response.
			var cts = new CancellationTokenSource();

			// We only accept Http.Method Post and Put
			Uri uriAddress = null;

			// Thrown before the cancellation source is registered.
			if (query.Method != HttpMethod.Post && query.Method != HttpMethod.Put)
				throw new Exception("Invalid Http Method");

			// Check base address sanity manually so we avoid crashes that HttpClient
			// may present us with
			try
			{
				uriAddress = new System.Uri(query.BaseAddress);
			}
			catch (FormatException ex)
			{
				ReportError(queryResponse, ex, query);
				return queryResponse;
			}

			// No cookie container is assigned, so neither the stored cookies nor the session
			// cookie are sent.
			using (
					var handler = new HttpClientHandler()
			)
			using (
					var client = new HttpClient(handler)
					{
						BaseAddress = uriAddress,
						Timeout = TimeSpan.FromMilliseconds(30000)
					}
			)
			{
				HttpResponseMessage responseMessage = null;
				// A null Model is written as the JSON text null; property names keep their C#
				// casing because this is not SerializeForJs.
				string json = _jsonService.SerializeObject(query.Model);
				// The resulting Content-Type is application/json with charset utf-8.
				var jsonContent = new StringContent(json, Encoding.UTF8, "application/json");

				lock (_cancellationTokens)
					_cancellationTokens.Add(cts);

				try
				{
					// A user cancel stops a running Post or Put through the token, as it does a Get.
					if (query.Method == HttpMethod.Post)
						responseMessage = await client.PostAsync(query.Query, jsonContent, cts.Token);
					else if (query.Method == HttpMethod.Put)
						responseMessage = await client.PutAsync(query.Query, jsonContent, cts.Token);
				}
				catch (TaskCanceledException e)
				{
					queryResponse.Success = false;
					queryResponse.StatusCode = 0;
					// As in Get, only a token cancel sets this flag; the 30-second timeout does
					// not.
					queryResponse.UserCanceled = cts.Token.IsCancellationRequested;
					
					if (!queryResponse.UserCanceled)
						queryResponse.ErrorText = "Connection timed out";

					return queryResponse;
				}
				catch (Exception e) when (e is WebException || e is HttpRequestException)
				{
					queryResponse.Success = false;
					queryResponse.StatusCode = 0;
					queryResponse.UserCanceled = false;
					queryResponse.ErrorText = e.Message;
					return queryResponse;
				} finally
                {
					lock (_cancellationTokens)
						_cancellationTokens.Remove(cts);
                }

				// Non-null here, because the method check at the top guarantees that one of the
				// two send branches assigned it.
				queryResponse.StatusCode = (int)responseMessage.StatusCode;

				if (responseMessage.IsSuccessStatusCode)
				{
					string responseString = await responseMessage.Content.ReadAsStringAsync();

					// The same parse as Get, but through the IJsonService cached in the
					// constructor.
					var result = _jsonService.DeserializeObject<TResult>(responseString);

					queryResponse.Success = true;
					queryResponse.Result = result;
				}
				else
				{
					queryResponse.Success = false;
					queryResponse.ErrorText = responseMessage.ReasonPhrase;
				}
			}

			return queryResponse;
		}

		/// <summary>
		/// Shared by Get and Post for malformed base addresses: it fills the failure fields and
		/// sends a warning-level Xamarin Insights report with the base address and relative query
		/// attached.
		/// </summary>
		private void ReportError<TResult>(HttpQueryResponse<TResult> queryResponse, FormatException e, HttpQueryBase query)
			where TResult : class
        {
			queryResponse.Success = false;
			queryResponse.StatusCode = 0;
			queryResponse.UserCanceled = false;
			queryResponse.ErrorText = e.Message;

			var extraData = new Dictionary<string, string>();
			extraData.Add("baseAddress", query.BaseAddress);
			extraData.Add("query", query.Query);
			Insights.Report(e, extraData, Insights.Severity.Warning);
		}
    }
}
