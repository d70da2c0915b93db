using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NorviRia.Common;
using NorviRia.Models;

namespace NorviRia.Services
{
    /// <summary>
    /// Talks to the course server at MyPath.CourseServerUrl.
    /// </summary>
    public static class CourseHandler
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// True when the course server answers at all.
        /// </summary>
        public static async Task<bool> IsInternetAvailable()
        {
            try
            {
                using (await Client.GetAsync(MyPath.CourseServerUrl))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The screen-recorder apps that the server lists; null when the list cannot be had.
        /// </summary>
        public static async Task<List<AndroidRecorderData>> GetAndroidRecorderName()
        {
            try
            {
                var json = await Client.GetStringAsync(MyPath.CourseServerUrl + "api/recorders");
                return JsonConvert.DeserializeObject<List<AndroidRecorderData>>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The server's answer for the key on this device; a failed request gives a message only.
        /// </summary>
        public static async Task<InformationSessionsOfCourse.GetSessionsOfCourse> GetCourseUseLicense(string licenseKey, string deviceId)
        {
            try
            {
                var url = $"{MyPath.CourseServerUrl}api/course?license={Uri.EscapeDataString(licenseKey)}&deviceId={Uri.EscapeDataString(deviceId)}";
                using (var response = await Client.GetAsync(url))
                {
                    var result = JsonConvert.DeserializeObject<InformationSessionsOfCourse.GetSessionsOfCourse>(await response.Content.ReadAsStringAsync());
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            catch (Exception)
            {
            }
            return new InformationSessionsOfCourse.GetSessionsOfCourse { Message = "ارتباط با سرور دوره برقرار نشد دوباره اقدام کنید" };
        }

        /// <summary>
        /// Downloads a video into memory, reporting the 0-1 fraction done; the stream is at position 0.
        /// </summary>
        public static async Task<MemoryStream> DownloadVideo(string videoUrl, Action<double> progress)
        {
            using (var response = await Client.GetAsync(videoUrl, HttpCompletionOption.ResponseHeadersRead))
            {
                response.EnsureSuccessStatusCode();
                var length = response.Content.Headers.ContentLength;
                var videoStream = new MemoryStream();
                using (var source = await response.Content.ReadAsStreamAsync())
                {
                    var buffer = new byte[81920];
                    int read;
                    while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        videoStream.Write(buffer, 0, read);
                        if (length > 0)
                        {
                            progress((double)videoStream.Length / length.Value);
                        }
                    }
                }
                videoStream.Position = 0;
                return videoStream;
            }
        }
    }
}
