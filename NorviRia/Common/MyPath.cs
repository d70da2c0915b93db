using System;

namespace NorviRia.Common
{
    public static class MyPath
    {
        /// <summary>
        /// The app's private files folder; on Android, Personal is that folder.
        /// </summary>
        public static string FilesDirectory { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// The course server's address, ending in a slash.
        /// </summary>
        public static string CourseServerUrl { get; set; } = "http://localhost:5080/";
    }
}
