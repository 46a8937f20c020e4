namespace BeamStack.Diagnostics
{
    /// <summary>
    /// The application's log.
    /// </summary>
    public interface IAppLogger
    {
        void Log(string message);
    }
}
