/*
 * An empty user control; its constructor only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.Editor
{
    public partial class TestControl : UserControl
    {
	    public TestControl()
        {
            InitializeComponent();

        }
    }
}
