/*
 * Marks a data-configuration connection point whose role as input or output comes from the
 * constructor argument. It has one hit grid wired to the base handlers and anchors connections at
 * (12,12).
 */
namespace TorleLor.Editor.Controls.IO;

using SiMon_Classes;
using System.Windows;

/// <summary>
/// Interaction logic for DataKonfigIOElement.xaml
/// </summary>
[System.Diagnostics.DebuggerDisplay("DK IO, type: {IOElementType}")]
public partial class DataKonfigIOElement : IOElement
{
    public DataKonfigIOElement(IOElementType ioType)
    {
        InitializeComponent();
        IOElementType = ioType;
    }

    public override Point GetIOConnectorPoint()
    {
        return new Point(12, 12);
    }
}
