// Stand-in for Xamarin.Essentials' DeviceDisplay (the served package is a reference build that throws
// off a device): the stand-in device's main display, which the host may change (a rotation).
using System;

namespace Xamarin.Essentials
{
    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }

    public class DisplayInfoChangedEventArgs : EventArgs
    {
        public DisplayInfoChangedEventArgs(DisplayInfo displayInfo) => DisplayInfo = displayInfo;

        public DisplayInfo DisplayInfo { get; }
    }

    public static class DeviceDisplay
    {
        private static DisplayInfo _mainDisplayInfo = new DisplayInfo(1080, 2340, 2.75);

        public static DisplayInfo MainDisplayInfo
        {
            get => _mainDisplayInfo;
            set
            {
                _mainDisplayInfo = value;
                MainDisplayInfoChanged?.Invoke(null, new DisplayInfoChangedEventArgs(value));
            }
        }

        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;
    }
}
