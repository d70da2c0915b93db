namespace NorviRia.Models
{
    /// <summary>
    /// A screen-recorder app, by its package name.
    /// </summary>
    public class AndroidRecorderData
    {
        public string Name { get; set; }
    }
}
