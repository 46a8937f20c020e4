// Stand-in for the camera maker's parameter names and parameter access (Basler.Pylon): a camera's
// parameters are plain stored values that keep what is set.
using System;
using System.Collections.Generic;

namespace Basler.Pylon
{
    public class ParameterName
    {
        internal ParameterName(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public class EnumName : ParameterName { internal EnumName(string name) : base(name) { } }
    public class FloatName : ParameterName { internal FloatName(string name) : base(name) { } }
    public class IntegerName : ParameterName { internal IntegerName(string name) : base(name) { } }

    public sealed class TriggerSourceName : EnumName
    {
        internal TriggerSourceName() : base("TriggerSource") { }
        public string Software { get { return "Software"; } }
        public string Line1 { get { return "Line1"; } }
    }

    public sealed class TriggerModeName : EnumName
    {
        internal TriggerModeName() : base("TriggerMode") { }
        public string On { get { return "On"; } }
    }

    public sealed class AcquisitionModeName : EnumName
    {
        internal AcquisitionModeName() : base("AcquisitionMode") { }
        public string Continuous { get { return "Continuous"; } }
    }

    public static class PLCamera
    {
        public static readonly TriggerSourceName TriggerSource = new TriggerSourceName();
        public static readonly TriggerModeName TriggerMode = new TriggerModeName();
        public static readonly AcquisitionModeName AcquisitionMode = new AcquisitionModeName();
        public static readonly FloatName GainAbs = new FloatName("GainAbs");
        public static readonly FloatName Gain = new FloatName("Gain");
        public static readonly IntegerName GainRaw = new IntegerName("GainRaw");
        public static readonly FloatName ExposureTimeAbs = new FloatName("ExposureTimeAbs");
        public static readonly FloatName ExposureTime = new FloatName("ExposureTime");
    }

    public class Parameter<T>
    {
        readonly ParameterCollection m_parameters;
        readonly string m_name;

        internal Parameter(ParameterCollection parameters, string name)
        {
            m_parameters = parameters;
            m_name = name;
        }

        /// <summary>
        /// Stores any value with no range, increment or entry check, whereas pylon checks the
        /// camera's limits. Only a name missing from the preset list is refused.
        /// </summary>
        public void SetValue(T value) { m_parameters.Set(m_name, value); }
        public T GetValue() { return (T)m_parameters.Get(m_name); }
    }

    public class ParameterCollection
    {
        readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        // A simulated camera has the gain and exposure names of one camera family, with these start values.
        internal ParameterCollection()
        {
            m_values[PLCamera.TriggerSource.Name] = PLCamera.TriggerSource.Line1;
            m_values[PLCamera.TriggerMode.Name] = "Off";
            m_values[PLCamera.AcquisitionMode.Name] = "SingleFrame";
            m_values[PLCamera.Gain.Name] = 0.0;
            m_values[PLCamera.ExposureTime.Name] = 5000.0;
        }

        /// <summary>
        /// True only for the five names preset in the constructor, so GainAbs, GainRaw and
        /// ExposureTimeAbs report absent and cannot be set. Pylon answers from the camera's own
        /// node map.
        /// </summary>
        public bool Contains(ParameterName name) { lock (m_values) return m_values.ContainsKey(name.Name); }

        public Parameter<string> this[EnumName name] { get { return new Parameter<string>(this, name.Name); } }
        public Parameter<double> this[FloatName name] { get { return new Parameter<double>(this, name.Name); } }
        public Parameter<long> this[IntegerName name] { get { return new Parameter<long>(this, name.Name); } }

        internal object Get(string name)
        {
            lock (m_values) return m_values[name];
        }

        internal void Set(string name, object value)
        {
            lock (m_values)
            {
                if (!m_values.ContainsKey(name))
                {
                    throw new InvalidOperationException("The camera has no parameter " + name + ".");
                }
                m_values[name] = value;
            }
        }
    }
}
