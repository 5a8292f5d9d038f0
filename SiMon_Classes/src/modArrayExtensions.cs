/*
 * Converts two-dimensional arrays to text, either as a brace-delimited printable form or as JSON
 * through Json.NET, and parses JSON back into such an array. The JSON helpers swallow every
 * exception and return an empty string or null instead.
 */
using System;
using System.Text;
using Newtonsoft.Json;

namespace SiMon_Classes
{
    public static class modArrayExtensions
    {
        public static string ToPrintableString<TArrayType>(TArrayType[,] data)
        {
            var stringBuilderValue = new StringBuilder();

            int length = data.GetLength(0);
            int width = data.GetLength(1);

            stringBuilderValue.Append('{');

            // The outer loop walks the second dimension, so each inner brace group holds one
            // column. A 2-by-3 array prints three groups of two elements, each element followed by
            // a comma.
            for (int y = 0; y <= width - 1; y++)
            {
                if (y > 0)
                    stringBuilderValue.Append(',');

                stringBuilderValue.Append('{');

                for (int x = 0; x <= length - 1; x++)
                {
                    stringBuilderValue.Append(data[x, y].ToString());
                    stringBuilderValue.Append(',');
                }

                stringBuilderValue.Append('}');
            }

            stringBuilderValue.Append('}');

            return stringBuilderValue.ToString();
        }

        public static string ToJsonString<TArrayType>(TArrayType[,] data)
        {
            string resultValue;

            try
            {
                resultValue = JsonConvert.SerializeObject(data);
            }
            catch (Exception)
            {
                resultValue = "";
            }

            return resultValue;
        }

        public static TArrayType[,] ToMultiDimensionalArray<TArrayType>(string data)
        {
            TArrayType[,] resultValue;

            try
            {
                resultValue = JsonConvert.DeserializeObject<TArrayType[,]>(data);
            }
            catch (Exception)
            {
                // Malformed JSON ends here, so callers receive null rather than an exception.
                resultValue = null;
            }

            return resultValue;
        }
    }
}
