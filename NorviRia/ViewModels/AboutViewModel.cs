/*
 * Drives a license-key screen: the entered key is sent with this device's identifier to
 * CourseHandler, stored in a text file on success, and the app then navigates to the items page. A
 * second command reads a previously stored key back from that file into LicenseKey so the user can
 * validate it again. Both commands share the isBusy flag, so while one is running another tap only
 * raises an alert. Each alert goes through the Page given to the constructor and is awaited until
 * the user dismisses it.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using NorviRia.Common;
using NorviRia.Models;
using NorviRia.Services;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Linq;
using Newtonsoft.Json;



namespace NorviRia.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        private string _licenseKey;
        private string _validationMessage;
        /// <summary>
        /// Keeps the two async void handlers from overlapping; it is set before the first await and
        /// cleared again on each return path of the handler.
        /// </summary>
        private bool isBusy = false;
        public string LicenseKey
        {
            get => _licenseKey;
            set
            {
                _licenseKey = value;
                OnPropertyChanged(nameof(LicenseKey));
                ValidationMessage = string.Empty; // پیام اعتبارسنجی را بازنشانی کنید
            }
        }

        public string ValidationMessage
        {
            get => _validationMessage;
            set
            {
                _validationMessage = value;
                OnPropertyChanged(nameof(ValidationMessage));
            }
        }
        private readonly Page _page;
        public ICommand ValidateKeyCommand { get; }
        public ICommand ValidateOldKeyCommand { get; }

        public AboutViewModel() : this(null) { }
        public AboutViewModel(Page page)
        {
            _page = page;
            ValidateKeyCommand = new Command(OnValidateKey);
            ValidateOldKeyCommand = new Command(OnValidateOldKey);
        }

        /// <summary>
        /// Awaits the user's dismissal, so the caller resumes only after the alert is closed;
        /// confirm sets the button text and falls back to a fixed label.
        /// </summary>
        private async Task ShowAlert(string message, string confirm = "پذیریش و ادامه")
        {
            await _page.DisplayAlert("اعلان", message, confirm);
        }

        /// <summary>
        /// The steps run in order: busy check, non-blank key check, waiting alert, internet check,
        /// server validation, then the recorder check; the recorder check runs after the server
        /// call, so its result can still reject a valid key.
        /// </summary>
        private async void OnValidateKey()
        {
            if (isBusy)
            {
                await ShowAlert("در حال پردازش لطفا صبر کنید ...");
                return;
            }

            isBusy = true;

            ValidationMessage = "";

            if (string.IsNullOrWhiteSpace(LicenseKey))
            {
                ValidationMessage = "وارد کردن لایسنس الزامی است.";
                isBusy = false;
                return;
            }

            // Both the status text and the awaited alert come before the internet check, so no
            // request starts until the user closes this alert.
            ValidationMessage = "در حال جستجو لطفا منتظر باشید ...";
            await ShowAlert("در حال جستجو لطفا منتظر باشید ...");

            if (!await CourseHandler.IsInternetAvailable())
            {
                await ShowAlert("اتصال به اینترنت شناسایی نشد ...");
                isBusy = false;
                ValidationMessage = "";
                return;
            }

            InformationSessionsOfCourse.GetSessionsOfCourse resultData = await ValidateLicenseKeyAsync(LicenseKey);

            var recordersList = await CourseHandler.GetAndroidRecorderName();


            // A null or empty recorder list overrides whatever the server returned; resultData is
            // not inspected at all in that case.
            if (recordersList == null || !recordersList.Any())
            {
                // Assigning LicenseKey clears ValidationMessage, so the key is cleared first and
                // the message set afterwards; the reverse order would erase the message.
                LicenseKey = "";
                ValidationMessage = "مشکل امنیتی پیش آمده دوباره اقدام کنید";
            }
            else if (resultData.Data != null && resultData.CourseTitle != null)
            {
                // Success needs both Data and CourseTitle to be non-null; the key is saved before
                // LicenseKey is cleared, because the clear would otherwise lose it.
                await SaveKeyToFile(LicenseKey);
                LicenseKey = "";
                isBusy = false;
                await ShowAlert("اطلاعات دوره با موفقیت دریافت شد", "نمایش اطلاعات");
                // The leading "//" makes this an absolute Shell route, replacing the current
                // navigation stack with the ItemsPage route.
                await Shell.Current.GoToAsync("//ItemsPage");
            }
            else
            {
                LicenseKey = "";
                // Shows the server's message when it sent one, otherwise a fixed not-found text.
                ValidationMessage = resultData.Message != null ? resultData.Message : "موردی یافت نشد";
            }
            isBusy = false;
        }


        /// <summary>
        /// Only loads the stored key into LicenseKey and does not validate it; the user still has
        /// to run ValidateKeyCommand.
        /// </summary>
        private async void OnValidateOldKey()
        {
            if (isBusy)
            {
                await ShowAlert("در حال پردازش لطفا صبر کنید ...");
                return;
            }

            isBusy = true;

            await ReadKeyFromFile();

            isBusy = false;
        }
        /// <summary>
        /// Overwrites the single-line key file, creating MyPath.FilesDirectory first if needed; any
        /// failure becomes an alert, so OnValidateKey still goes on to navigate.
        /// </summary>
        private async Task SaveKeyToFile(string key)
        {
            try
            {
                if (!Directory.Exists(MyPath.FilesDirectory))
                {
                    Directory.CreateDirectory(MyPath.FilesDirectory);
                }

                string fileName = "license_key.txt";
                string filePath = Path.Combine(MyPath.FilesDirectory, fileName);

                using (StreamWriter writer = new StreamWriter(filePath, false))
                {
                    await writer.WriteLineAsync(key);
                }

            }
            catch (Exception e)
            {
                await ShowAlert("عدم دسترسی به حافظه");
            }

        }

        /// <summary>
        /// Reads only the first line; the alert is awaited before LicenseKey is set, so the field
        /// fills after the user closes it, and that set also clears ValidationMessage. An empty
        /// file yields a null key.
        /// </summary>
        private async Task ReadKeyFromFile()
        {
            try
            {
                string fileName = "license_key.txt";
                string filePath = Path.Combine(MyPath.FilesDirectory, fileName);

                if (File.Exists(filePath))
                {
                    using (StreamReader reader = new StreamReader(filePath))
                    {
                        string key = await reader.ReadLineAsync();
                        await ShowAlert("لایسنس دریافت شد بر روی اعتبار سنجی کلیک کنید");
                        LicenseKey = key;
                    }
                }
                else
                {
                    await ShowAlert("موردی یافت نشد لایسنس جدید را وارد کنید و بر روی اعتبار سنجی کلیک کنید.");
                }
            }
            catch (Exception e)
            {
                await ShowAlert("خطا دوباره اقدام کنید");
            }
        }

        /// <summary>
        /// The identifier comes from the platform IDeviceInfoService registered with
        /// DependencyService; CourseHandler's result is returned unchanged.
        /// </summary>
        private async Task<InformationSessionsOfCourse.GetSessionsOfCourse> ValidateLicenseKeyAsync(string licenseKey)
        {
            var deviceInfoService = DependencyService.Get<IDeviceInfoService>();
            string deviceId = deviceInfoService.GetUniqueIdentifier();
            return await CourseHandler.GetCourseUseLicense(licenseKey, deviceId);

        }
    }
}
