/*
 * Output-type connection point whose connector sits at a fixed offset and which can carry a
 * clsDataKonfig.
 */
using System.Windows;
using SiMon_Classes;
using TorleLor.Editor.Extensions;

namespace TorleLor.Editor.Controls.IO;

/// <summary>
/// Interaction logic for OutputElement.xaml
/// </summary>
[System.Diagnostics.DebuggerDisplay("Macro IO Output")]
public partial class OutputElement
{
    private clsDataKonfig _OutputDK;

    public OutputElement()
    {
        InitializeComponent();

        // Setting the type here makes IsSelectable accept this element under MacroOutput.
        IOElementType = IOElementType.Output;
    }
    
    public override Point GetIOConnectorPoint()
    {
        // The offset is relative to this control, unlike the base class's origin.
        return new Point(19, 8);
    }

    public clsDataKonfig OutputDK { get => _OutputDK; set => this.SetProperty(ref _OutputDK, value); }
}
