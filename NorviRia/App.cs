/*
 * Sets up the application with the Shell as its first page.
 */
using Xamarin.Forms;

namespace NorviRia
{
    public class App : Application
    {
        public App()
        {
            MainPage = new AppShell();
        }
    }
}
