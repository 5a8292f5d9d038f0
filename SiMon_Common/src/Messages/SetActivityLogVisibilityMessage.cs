/*
 * Carries two settable flags about whether the activity log is expanded. Both default to false, so
 * a sender sets them with an object initializer, and a message built without one asks for Set to
 * be false.
 */
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages;

public class SetActivityLogVisibilityMessage : IMessage
{
    /// <summary>
    /// This value is crucial, don't change it's value!!!
    /// If this is true the IsActivityLogExpandedProperty will be just toggled.
    /// </summary>
    public bool Toggle { get; set; }
    
    /// <summary>
    /// This is the property that will be set for expansion.
    /// </summary>
    public bool Set { get; set; }
}
