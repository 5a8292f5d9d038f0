/*
 * Turns lines of the form date;value into a dictionary keyed by timestamp, skipping blank,
 * malformed and comment lines; fields past the second are ignored.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;

namespace Logic.VB.DataReader
{
    public class CSVDataReaderLogic
    {

        

        public static Dictionary<DateTime, double> GenerateDateValueDictionary(string[] csvData)
        {
            Dictionary<DateTime, double> csvDatasRaw = new();

            foreach (var line in csvData)
            {
                if (String.IsNullOrWhiteSpace(line))
                {
                    //Skip line
                    continue;
                }

                string[] values = line.Split(';');

                // A line without a semicolon splits into one field and is skipped.
                if (values.Length <= 1)
                {
                    continue;
                }
                string dateTime = values[0];
                string value = values[1];

                if (String.IsNullOrWhiteSpace(dateTime) || String.IsNullOrWhiteSpace(value))
                {
                    continue;
                }
                dateTime = dateTime.Trim();
                value = value.Trim();
                // A leading hash after trimming marks a comment line.
                if (dateTime.StartsWith('#'))
                {
                    continue;
                }
                //Add Values into Dictionary
                DateTime d = DateTime.Parse(dateTime);
                // Both parses follow the current culture and throw on unreadable text, which ends
                // the whole read.
                double data = Convert.ToDouble(value);
                // Add throws on a repeated timestamp, so duplicates also end the read.
                csvDatasRaw.Add(d, data);

            }


            return csvDatasRaw;
        }

    }
}
