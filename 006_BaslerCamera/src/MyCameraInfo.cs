namespace Common
{
    public class MyCameraInfo
    {
        /// <summary>
        /// The camera's serial number.
        /// </summary>
        public string ID { get; set; }
        public MyTriger TrigerModel { get; set; }
        public float Gain { get; set; }
        /// <summary>
        /// Exposure time in microseconds.
        /// </summary>
        public float ExposeTime { get; set; }
    }
}
