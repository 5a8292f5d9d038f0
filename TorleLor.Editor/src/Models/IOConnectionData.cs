/*
 * Bundles the macro and data-configuration connection lists. The constructor stores the given
 * lists themselves, so later changes to them show through here.
 */
using System.Collections.Generic;

namespace TorleLor.Editor.Models
{
    public class IOConnectionData
    {
        public List<MacroConnections> MacroConnections { get; }
        public List<DataKonfigConnections> DataKonfigConnections { get; }

        public IOConnectionData(List<MacroConnections> macroConnections, List<DataKonfigConnections> dataKonfigConnections)
        {
            MacroConnections = macroConnections;
            DataKonfigConnections = dataKonfigConnections;
        }
    }
}
