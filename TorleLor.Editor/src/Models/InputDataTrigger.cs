/*
 * Observable name and hidden flag of an input data trigger, set at construction and raising change
 * notifications when later modified.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace TorleLor.Editor.Models
{
    public partial class InputDataTrigger : ObservableObject
    {
        [ObservableProperty]
        private string _Name = "";

        [ObservableProperty]
        private bool _IsHidden;

        public InputDataTrigger(string name, bool isHidden)
        {
            Name = name;
            IsHidden = isHidden;
        }
    }
}
