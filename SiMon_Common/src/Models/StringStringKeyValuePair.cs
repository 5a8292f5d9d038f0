/*
 * Observable key and value strings, both starting empty, exposed through toolkit-generated Key and
 * Value properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SiMon_Common.Models
{
    public partial class StringStringKeyValuePair : ObservableObject
    {
        [ObservableProperty]
        string key = "";

        [ObservableProperty]
        string value = "";
    }
}
