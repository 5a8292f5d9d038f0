/*
 * Demo helper that fills the simulation creation form with preset text one character at a time. It
 * holds a view model, given either at construction or through Register. Each Set method writes
 * only when that view model is a CreateSimulationViewModel and otherwise does nothing, which
 * includes the case where no view model was ever set. The text box passed in is never written to;
 * it is only watched so its caret follows the growing text.
 */
using System.Windows.Controls;

using SiMon_Common.Utility;
using TorleLor.Client.Library.ViewModels;

namespace TorleLor.WPF.Demo;

public class InputDataSimulator<T> where T : SimulationClientBaseViewModel
{
    public T ViewModel { get; private set; }

    public InputDataSimulator()
    {

    }

    public InputDataSimulator(T viewModel)
    {
        ViewModel = viewModel;
    }

    public void Register(T viewModel)
    {
        ViewModel = viewModel;
    }

    /// <summary>
    /// Insert a simulation name into a textbox.
    /// </summary>
    /// <param name="textBox">The textbox in which the name is inserted.</param>
    public async Task SetSimulationName(TextBox textBox)
    {
        // Moves the caret to the end after every text change. The finally block removes the
        // handler, so it does not stay attached even if writing throws.
        void keepTheFocus(object sender, TextChangedEventArgs e) => textBox.CaretIndex = textBox.Text.Length;

        try
        {
            textBox.TextChanged += keepTheFocus;

            var viewModel = ViewModel;
            if (viewModel is CreateSimulationViewModel creationViewModel)
            {
                // Cleared first so the typed characters replace, rather than extend, any existing
                // name.
                creationViewModel.SimulationName = "";
                await HumanUIWriter.WriteHumanCharacters(c => creationViewModel.SimulationName += c, "Hybrid Power System");
            }
        }
        finally
        {
            textBox.TextChanged -= keepTheFocus;
        }
    }

    /// <summary>
    /// Insert a simulation description into a textbox.
    /// </summary>
    /// <param name="textBox">The textbox in which the description is inserted.</param>
    public async Task SetSimulationDescription(TextBox textBox)
    {
        void keepTheFocus(object sender, TextChangedEventArgs e) => textBox.CaretIndex = textBox.Text.Length;

        try
        {
            textBox.TextChanged += keepTheFocus;

            var viewModel = ViewModel;
            if (viewModel is CreateSimulationViewModel creationViewModel)
            {
                creationViewModel.SimulationDescription = "";
                await HumanUIWriter.WriteHumanCharacters(c => creationViewModel.SimulationDescription += c,
                    "This simulation models hybrid power systems that combine renewable energy sources with conventional power plants (e.g., natural gas) and energy storage systems. The goal is to optimize system performance, reduce emissions, and ensure a reliable power supply.", 
                    speed: HumanTypingSpeed.Fast);
            }
        }
        finally
        {
            textBox.TextChanged -= keepTheFocus;
        }
    }
}
