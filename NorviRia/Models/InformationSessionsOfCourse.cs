using System.Collections.Generic;

namespace NorviRia.Models
{
    /// <summary>
    /// One session of a course and its video.
    /// </summary>
    public class InformationSessionsOfCourse
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string VideoUrl { get; set; }

        /// <summary>
        /// The course server's answer to a licence lookup: the sessions, or null and a message.
        /// </summary>
        public class GetSessionsOfCourse
        {
            public List<InformationSessionsOfCourse> Data { get; set; }
            public string CourseTitle { get; set; }
            public string Message { get; set; }
        }
    }
}
