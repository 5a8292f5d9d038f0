/*
 * Lets an element expose display text and read or write an integer order value.
 */
namespace SiMon_Common.Interfaces;

public interface IOrderableElement
{
    public string DisplayValue { get; }

    public int GetOrderValue();

    public void SetOrderValue(int value);
}
