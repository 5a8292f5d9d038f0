/*
 * Asks a receiver, without any parameters, to let the user pick a named XamlType. The reply holds
 * the chosen name and type pair, or a cancelled marker.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Classes;
using SiMon_Common.Interfaces;
using SiMon_Common.ReturnValues;

namespace SiMon_Common.Messages.Async;
public class RequestXamlTypeMessageAsync : AsyncRequestMessage<RequestXamlTypeMessageResult>, IMessage
{ 

}

public class RequestXamlTypeMessageResult
{
    /// <summary>
    /// SelectedItem stays unset in this result, so check Cancelled before using it.
    /// </summary>
    public static RequestXamlTypeMessageResult CancelledResult => new RequestXamlTypeMessageResult{Cancelled = true};
    /// <summary>
    /// Wraps the name and type into a new NameAndXamlType, which gives the same result as the
    /// overload below.
    /// </summary>
    public RequestXamlTypeMessageResult(string name, XamlType resultingType)
    {
        SelectedItem = new NameAndXamlType(name, resultingType);
    }
    
    public RequestXamlTypeMessageResult(NameAndXamlType nameAndXamlType)
    {
        SelectedItem = nameAndXamlType;
    }

    /// <summary>
    /// Private, so outside code can only build a result with an item or through CancelledResult.
    /// </summary>
    private RequestXamlTypeMessageResult()
    {
    }

    public NameAndXamlType SelectedItem { get; }
    public bool Cancelled { get; private set; }
}
