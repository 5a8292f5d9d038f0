using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Models
{
    public partial class ClientUser : ObservableObject
    {
        /// <summary>
        /// Generated property UserName raises change notifications for bindings.
        /// </summary>
        [ObservableProperty] private string _UserName = string.Empty;
    }
}
