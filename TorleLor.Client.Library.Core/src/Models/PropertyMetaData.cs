using CommunityToolkit.Mvvm.ComponentModel;

namespace TorleLor.Client.Library.Models
{
    /// <summary>
    /// Encapsulates the description and the value of a particular
    /// </summary>
    public partial class PropertyMetaData : ObservableObject
    {
        /// <summary>
        /// Both texts start empty rather than null, so bindings can read them before anything is
        /// assigned.
        /// </summary>
        [ObservableProperty]
        private string _Description = string.Empty;
        [ObservableProperty]
        private string _Value = string.Empty;


        /// <summary>
        /// Constructs a new instance
        /// </summary>
        public PropertyMetaData()
        {
        }
    }
}
