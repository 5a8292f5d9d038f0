/*
 * Pairs a data item with two lists of connection records, one for its inputs and one for its
 * outputs. The DataKonfig and macro variants also expose the item under its concrete type. The
 * lists are kept by reference, so later changes to them show through.
 */
namespace TorleLor.Editor.Models;

public class DataKonfigConnections : ItemConnections
{
    public DataKonfigItemData DataKonfigItem { get; }

    /// <summary>
    /// Lists reach the base by position: the first becomes ConnectionsUsingItemInputs, the second
    /// ConnectionsUsingItemOutputs.
    /// </summary>
    public DataKonfigConnections(DataKonfigItemData dataItem, List<ConnectionItemData> inputsConnectedToItemOutputs, List<ConnectionItemData> outputsConnectedToItemInputs) : base(dataItem, inputsConnectedToItemOutputs, outputsConnectedToItemInputs)
    {
        this.DataKonfigItem = dataItem;
    }
}

public class MacroConnections : ItemConnections
{
    public MacroItemData MacroItem { get; }
    public MacroConnections(MacroItemData dataItem, List<ConnectionItemData> inputsConnectedToItemOutputs, List<ConnectionItemData> outputsConnectedToItemInputs) : base(dataItem, inputsConnectedToItemOutputs, outputsConnectedToItemInputs)
    {
        this.MacroItem = dataItem;
    }
}

public class ItemConnections
{
    public ItemConnections(DataItemBase dataItem, List<ConnectionItemData> connectionsUsingItemInputs, List<ConnectionItemData> connectionsUsingItemOutputs)
    {
        this.DataItem = dataItem;
        this.ConnectionsUsingItemInputs = connectionsUsingItemInputs;
        this.ConnectionsUsingItemOutputs = connectionsUsingItemOutputs;
    }

    public DataItemBase DataItem { get; }
    public List<ConnectionItemData> ConnectionsUsingItemInputs { get; }
    public List<ConnectionItemData> ConnectionsUsingItemOutputs { get; }
}
