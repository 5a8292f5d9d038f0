using Microsoft.Win32;
using SiMon_Classes;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels.Dialogs;
using TorleLor.Shared.Models;
using System.Globalization;
using System.IO;

namespace TorleLor.Client.Library.Utility {
    public static class ScottPlotWpfUtilityProvider {

        /// <summary>
        /// Opens one save dialog per signal, so the user picks a path for each; cancelling skips
        /// only that signal.
        /// </summary>
        public static void SaveToCSV(List<SignalContainer> signals) {

            foreach (SignalContainer s in signals) {

                if (s==null) { continue; }
                // Signals whose Ys are null or shorter than Xs are skipped silently.
                if (s.Data.Xs==null||s.Data.Ys==null||s.Data.Ys.Length<s.Data.Xs.Length) { continue; }


                // Konvertiere die Daten in einen 2d Array

                var doubleTuples = new List<(string, double)>();

                for (int i = 0; i<s.Data.Xs.Length; i++) {
                    // Xs hold OLE Automation dates, e.g. 45000.5 is noon on that day, and are
                    // written with the current culture's date format.
                    doubleTuples.Add((DateTime.FromOADate(s.Data.Xs[i]).ToString(), s.Data.Ys[i]));
                }


                // Speichere den Array als CSV

                // Erstelle ein SaveFileDialog, um den Speicherpfad zu erhalten
                var saveFileDialog = new SaveFileDialog {
                    Filter = "CSV file (*.csv)|*.csv",
                    Title = "Save CSV File",
                    FileName = s.Name,
                };

                // Überprüfe, ob der Benutzer einen Dateipfad ausgewählt hat
                if (saveFileDialog.ShowDialog()==true) {
                    string filePath = saveFileDialog.FileName;
                    SaveToCsv(doubleTuples, filePath);
                }

            }
        }

        public static void SaveToCSV(DiagramData data) {

            foreach (ScottPlotData line in data.Lines) {

                // Lines with empty data or mismatched X and Y counts are skipped silently, without
                // a dialog.
                if (!line.Xs.IsNullOrEmpty()&&!line.Ys.IsNullOrEmpty()&&line.Ys.Length==line.Xs.Length) {

                    // Konvertiere die Daten in einen 2d Array

                    var doubleTuples = new List<(string, double)>();

                    for (int i = 0; i<line.Xs.Length; i++) {
                        doubleTuples.Add((DateTime.FromOADate(line.Xs[i]).ToString(), line.Ys[i]));
                    }


                    // Speichere den Array als CSV

                    // Erstelle ein SaveFileDialog, um den Speicherpfad zu erhalten
                    var saveFileDialog = new SaveFileDialog {
                        Filter = "CSV file (*.csv)|*.csv",
                        Title = "Save CSV File",
                        FileName = line.Name,
                    };

                    // Überprüfe, ob der Benutzer einen Dateipfad ausgewählt hat
                    if (saveFileDialog.ShowDialog()==true) {
                        string filePath = saveFileDialog.FileName;
                        SaveToCsv(doubleTuples, filePath);
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites an existing file, writes no header, and formats values with the invariant
        /// culture, so the decimal separator is always a point.
        /// </summary>
        private static void SaveToCsv(List<(string, double)> doubleTuples, string filePath) {
            using (var writer = new StreamWriter(filePath)) {

                foreach (var values in doubleTuples) {
                    writer.WriteLine($"{values.Item1},{values.Item2.ToString(CultureInfo.InvariantCulture)}");

                }

            }
        }
    }
}
