/*
 * Requests a maps control. The coordinates are passed longitude first, but the command's tuple
 * puts latitude first.
 */
using CommunityToolkit.Mvvm.Input;

namespace TorleLor.Client.Library.Messages
{
    public record OpenMapsControlMessage(double Longitude, double Latitude, bool IsReadOnly, IRelayCommand<(double Lat, double Lon)> SetLonLatCommand);
}
