/*
 * Code-behind for the consumption plan view; its constructor only loads the layout.
 */
using System.Windows.Controls;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaktionslogik für ConsumptionPlanView.xaml
    /// </summary>
    public partial class ConsumptionPlanView : UserControl
    {
        public ConsumptionPlanView()
        {
            InitializeComponent();
        }
    }
}
