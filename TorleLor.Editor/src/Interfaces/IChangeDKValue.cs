/*
 * Contract for items that raise a datakonfig change event.
 */
using TorleLor.Editor.Events;

namespace TorleLor.Editor.Interfaces;

public interface IChangeDKValue
{
    event DatakonfigChangeHandler ChangeDatakonfig;
}
