/*
 * Exposes a single event that asks for datakonfig changes to be inspected.
 */
using TorleLor.Editor.Events;

namespace TorleLor.Editor.Interfaces;

public interface IInspectDKChanges
{
    event InspectDatakonfigChangesHandler? InspectDatakonfigChanges;
}
