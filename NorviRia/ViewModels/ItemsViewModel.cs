/*
 * Lists a course's sessions. LoadItems reads the licence key saved in the app's files folder and
 * sends it with this device's identifier to the course server. On success it sets Title to the
 * course's name and replaces Items. OnItemSelected then navigates to the detail page and passes
 * the session's title and video URL as query values, which ItemDetailViewModel's query properties
 * receive.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using NorviRia.Common;
using NorviRia.Models;
using NorviRia.Services;
using NorviRia.Views;
using Xamarin.Forms;

namespace NorviRia.ViewModels
{
    public class ItemsViewModel : BaseViewModel
    {
        public ObservableCollection<InformationSessionsOfCourse> Items { get; } = new ObservableCollection<InformationSessionsOfCourse>();

        public ItemsViewModel()
        {
            Title = "جلسات دوره";
        }

        /// <summary>
        /// Looks the course up with the saved licence key and lists its sessions; a refused lookup
        /// lists nothing.
        /// </summary>
        public async void LoadItems()
        {
            string filePath = Path.Combine(MyPath.FilesDirectory, "license_key.txt");
            // With no saved key nothing is requested, and the list and title stay as they were.
            if (!File.Exists(filePath))
            {
                return;
            }
            // Only the file's first line is the key; an empty file gives an empty key.
            string licenseKey = File.ReadLines(filePath).FirstOrDefault() ?? "";
            string deviceId = DependencyService.Get<IDeviceInfoService>().GetUniqueIdentifier();
            var resultData = await CourseHandler.GetCourseUseLicense(licenseKey, deviceId);
            // A refused or failed lookup has null Data, so the earlier list and title are kept.
            if (resultData.Data != null)
            {
                Title = resultData.CourseTitle;
                Items.Clear();
                foreach (var session in resultData.Data)
                {
                    Items.Add(session);
                }
            }
        }

        public async void OnItemSelected(InformationSessionsOfCourse session)
        {
            // Both values are escaped so that spaces, ampersands or non-ASCII text survive the
            // query string.
            await Shell.Current.GoToAsync($"{nameof(ItemDetailPage)}?{nameof(ItemDetailViewModel.Title)}={Uri.EscapeDataString(session.Title)}&{nameof(ItemDetailViewModel.VideoUrl)}={Uri.EscapeDataString(session.VideoUrl)}");
        }
    }
}
