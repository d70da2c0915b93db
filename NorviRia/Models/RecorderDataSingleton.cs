using System.Collections.Generic;
using System.Threading.Tasks;
using NorviRia.Services;

namespace NorviRia.Models
{
    public class RecorderDataSingleton
    {
        public static RecorderDataSingleton Instance { get; } = new RecorderDataSingleton();

        private List<AndroidRecorderData> _recorders;

        private RecorderDataSingleton()
        {
        }

        /// <summary>
        /// Loads the server's recorder list once and keeps it; null while it cannot be had.
        /// </summary>
        public async Task<List<AndroidRecorderData>> GetAndroidRecorderDataAsync()
        {
            if (_recorders == null)
            {
                _recorders = await CourseHandler.GetAndroidRecorderName();
            }
            return _recorders;
        }
    }
}
