/*
 * Wraps one shared HttpClient configured from the ApiUrl and ApiKey settings and exposes three GET
 * lookups against it. The constructor builds the client once, so every call reuses the same base
 * address, JSON Accept header and ApiKey header. Each lookup escapes its query values and returns
 * null on any non-success status. Transport exceptions from GetAsync propagate to the caller.
 */
using VelraLor.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;

namespace VelraLor.Helpers
{
    public class APIHelper : IAPIHelper
    {
        /// <summary>
        /// Set only in InitializeClient, so ApiClient always exposes the same instance that the
        /// lookups use.
        /// </summary>
        private HttpClient _apiClient;
        private readonly IConfiguration _config;

        public APIHelper(IConfiguration config)
        {
            _config = config;
            InitializeClient();
        }

        public HttpClient ApiClient
        {
            get { return _apiClient; }
        }

        private void InitializeClient()
        {
            string key = _config["ApiKey"];
            string api = _config["ApiUrl"];

            _apiClient = new HttpClient();
            _apiClient.BaseAddress = new Uri(api);
            _apiClient.DefaultRequestHeaders.Accept.Clear();
            _apiClient.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));

            _apiClient.DefaultRequestHeaders.Add("ApiKey", key);
        }

        private static string Escape(string? value)
        {
            // Null becomes an empty value, and "a&b c" becomes "a%26b%20c", so a value cannot
            // split or end the query.
            return Uri.EscapeDataString(value ?? string.Empty);
        }

        public async Task<List<Project>?> GetListOfSchools(string searchString)
        {
            using (HttpResponseMessage response = await _apiClient.GetAsync($"projects/get?searchParam={Escape(searchString)}"))
            {
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadFromJsonAsync<List<Project>>();
                }
                else
                {
                    return null;
                }
            }
        }

        public async Task<Subject?> GetSubject(string projectID, string studentID, string lastName)
        {
            using (HttpResponseMessage response = await _apiClient.GetAsync($"subjects/get?projectID={Escape(projectID)}&studentID={Escape(studentID)}&lastName={Escape(lastName)}"))
            {
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadFromJsonAsync<Subject>();
                }
                else
                {
                    return null;
                }
            }
        }

        public async Task<MemoryStream?> GetImage(string projectID, string studentID, string lastName)
        {
            using (HttpResponseMessage response = await _apiClient.GetAsync($"subjects/getimage?projectID={Escape(projectID)}&studentID={Escape(studentID)}&lastName={Escape(lastName)}"))
            {
                if (response.IsSuccessStatusCode)
                {
                    // The whole body is buffered before the response is disposed, so the returned
                    // stream stays readable from position zero and the caller owns it.
                    return new MemoryStream(await response.Content.ReadAsByteArrayAsync());
                }
            }

            return null;
        }
    }
}
