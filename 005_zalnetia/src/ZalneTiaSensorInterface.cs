/*
 * Declares the named integer codes a sensor interface uses for wavelength ranges, calibration data
 * kinds, status LED colours, temperature probes and triggers; no members hold state or depend on
 * call order.
 */
namespace zalnetia
{
    public enum WavelengthRangeId
    {
        ZALNETIA_WRID_VNIR = 0,
        ZALNETIA_WRID_SWIR,
        ZALNETIA_WRID_SWIRi,
        /// <summary>
        /// Set to -1 so the undefined marker stays outside the 0–2 run of real ranges.
        /// </summary>
        ZALNETIA_WRID_UNDEFINED = -1
    }

    /// <summary>
    /// Members take implicit values 0 through 16 by position, so inserting or reordering one
    /// renumbers every later member.
    /// </summary>
    public enum calib_matrix_e
    {
        ZALNETIA_CALIB_RE,
        ZALNETIA_CALIB_QE,
        ZALNETIA_CALIB_QE_ALL,
        ZALNETIA_CALIB_FULL_SPECTRAL_PER_BAND,
        ZALNETIA_CALIB_FULL_SPECTRAL_PER_PIXEL,

        ZALNETIA_CALIB_SPECTRAL_PER_BAND,
        ZALNETIA_CALIB_SPECTRAL_PER_PIXEL,
        ZALNETIA_CALIB_SPECTRAL_DELTA_PER_BAND,
        ZALNETIA_CALIB_SPECTRAL_DELTA_PER_PIXEL,
        ZALNETIA_CALIB_SPECTRAL_FWHM,
        ZALNETIA_CALIB_SENSOR_MODEL,
        ZALNETIA_CALIB_SPATIAL,
        ZALNETIA_CALIB_SPATIAL_DELTA,
        ZALNETIA_CALIB_TEMPERATURE_COMPENSATION_MODEL,

        ZALNETIA_CALIB_RESAMPLED_CENTRAL_PIXELS,
        ZALNETIA_CALIB_RESAMPLED_CENTRAL_WAVELENGTHS,
        ZALNETIA_CALIB_RESAMPLED_CENTRAL_WAVELENGTHS_DELTA

    };

    public enum StatusIndicatorLed
    {
        /// <summary>
        /// The values match a three-bit colour mix: CYAN 3 is BLUE 1 plus GREEN 2, and WHITE 7 is
        /// all three.
        /// </summary>
        ZALNETIA_LED_OFF = 0,
        ZALNETIA_LED_BLUE, 
        ZALNETIA_LED_GREEN,
        ZALNETIA_LED_CYAN,
        ZALNETIA_LED_RED,
        ZALNETIA_LED_MAGENTA,
        ZALNETIA_LED_YELLOW,
        ZALNETIA_LED_WHITE
    };

    public enum TemperatureProbe
    {
        ZALNETIA_TEMPERATURE_SENSOR, 
        ZALNETIA_TEMPERATURE_AMBIENT_1,
        ZALNETIA_TEMPERATURE_AMBIENT_2
    };

    public enum TriggerNumber
    {
        /// <summary>
        /// Implicit values run 0 to 3 in declaration order.
        /// </summary>
        ZALNETIA_TRIGGER_VNIR,
        ZALNETIA_TRIGGER_SWIR,
        ZALNETIA_TRIGGER_CAM3,
        ZALNETIA_TRIGGER_EVENT
    };
}
