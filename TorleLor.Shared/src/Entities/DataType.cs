namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents a data type entity.
    /// </summary>
    public class DataType
    {

        /// <summary>
        /// Name of the Datatype as used in the code of the simulation.
        /// </summary>
        public required string Name { get; set; }
    }
}
