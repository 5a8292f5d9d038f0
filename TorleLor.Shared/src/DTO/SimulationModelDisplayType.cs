namespace TorleLor.Shared.DTO
{
    /// <summary>
    /// Enumeration with types for displaying a simulation model
    /// </summary>
    public enum SimulationModelDisplayType
    {
        /// <summary>
        /// Zero is the default for an unset value, so None means nothing is displayed.
        /// </summary>
        None = 0,
        Image = 1
    }
}
