/*
 * Parameterless view model for design time, passing null for every base constructor argument.
 */
using TorleLor.WPF.ViewModels;

namespace TorleLor.WPF.ViewModels.Design;

public class DesignEditorViewModel : EditorWpfViewModel
{
    public DesignEditorViewModel() : base(null, null, null)
    {

    }
}
