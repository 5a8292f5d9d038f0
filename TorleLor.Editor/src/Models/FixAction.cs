/*
 * Immutable description of a fix that can be offered for an issue, identified by Id.
 */
namespace TorleLor.Editor.Models
{
    public class FixAction
    {
        public FixAction(Guid id, string name, string description)
        {
            Id = id;
            Name = name;
            Description = description;
        }

        public Guid Id { get; }
        public string Name { get; }
        public string Description { get; }
    }
}
