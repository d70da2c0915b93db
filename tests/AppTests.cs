/*
 * Drives the launched app through its AboutPage. Each test starts a fresh launch through
 * TestDevice.Launch, finds controls by type or by button text, and checks the view model's state
 * together with the lines the device printed to Output. Launch clears Output and gives every run a
 * new files directory, so assertions on Output and on license_key.txt see only the current test's
 * effects.
 */
using System.IO;
using System.Linq;
using NorviRia.Droid;
using NorviRia.ViewModels;
using NorviRia.Views;
using Xunit;
using static NorviRia.Tests.TestDevice;

namespace NorviRia.Tests
{
    public class AppTests
    {
        [Fact]
        public void Launch_ShowsAboutPageAndStartsRecorderWatch()
        {
            var shell = Launch();

            Assert.IsType<AboutPage>(shell.CurrentPage);
            Assert.Contains("page: AboutPage appearing", Output);
            Assert.True(Android.Content.Context.Services.ContainsKey(typeof(ScreenRecordingCheckService)));
        }

        [Fact]
        public void ValidateKey_EmptyKey_AsksForOneWithoutLookup()
        {
            var page = Launch().CurrentPage;

            Press(page, "اعتبار سنجی");

            Assert.Equal("وارد کردن لایسنس الزامی است.", ((AboutViewModel)page.BindingContext).ValidationMessage);
            // The absence of any "alert:" line means the empty key is stopped before any alert is
            // shown.
            Assert.DoesNotContain("alert:", Output);
        }

        [Fact]
        public void ValidateKey_RefusedKey_ShowsServerMessageAndClearsField()
        {
            var page = Launch().CurrentPage;
            var viewModel = (AboutViewModel)page.BindingContext;

            Type(page, "KEY-42");
            Press(page, "اعتبار سنجی");

            Until(() => viewModel.ValidationMessage == "لایسنس KEY-42 معتبر نیست");
            Assert.Contains("alert: اعلان: در حال جستجو لطفا منتظر باشید ... [پذیریش و ادامه]", Output);
            Assert.Equal("", viewModel.LicenseKey);
        }

        [Fact]
        public void ValidateKey_NoServer_AlertsAndLeavesButtonUsable()
        {
            var page = Launch(DeadServerUrl).CurrentPage;
            Type(page, "KEY-42");

            Press(page, "اعتبار سنجی");
            Until(() => Output.Contains("اتصال به اینترنت شناسایی نشد"));
            Press(page, "اعتبار سنجی");

            // Splitting on the message gives one more piece than it has occurrences, so 3 pieces
            // means the second press raised a second alert and the button stayed usable after the
            // first failure.
            Until(() => Output.Split("اتصال به اینترنت شناسایی نشد").Length == 3);
            Assert.DoesNotContain("در حال پردازش", Output);
        }

        [Fact]
        public void LastKey_FillsFieldFromSavedFileOrAlertsWhenNone()
        {
            var page = Launch().CurrentPage;
            var viewModel = (AboutViewModel)page.BindingContext;

            Press(page, "آخرین لایسنس استفاده شده");
            Until(() => Output.Contains("alert: اعلان: موردی یافت نشد لایسنس جدید را وارد کنید"));

            // The second line is there to show that only the first line of the saved file is
            // expected to fill the field.
            File.WriteAllLines(Path.Combine(Common.MyPath.FilesDirectory, "license_key.txt"), new[] { "KEY-7", "other" });
            Press(page, "آخرین لایسنس استفاده شده");
            Until(() => viewModel.LicenseKey == "KEY-7");
        }
    }
}
