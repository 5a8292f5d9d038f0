/*
 * Holds an observable point given by a Guid, a longitude and a latitude.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Diagnostics.CodeAnalysis;

namespace TorleLor.Client.Library.Models
{
    /// <summary>
    /// Defines a geocoordinate with a longitude and a latitude
    /// </summary>
    public partial class GeoCoordinate : ObservableObject
    {
        [ObservableProperty]
        private Guid _ID;
        [ObservableProperty]
        private double _Longitude;
        [ObservableProperty]
        private double _Latitude;


        /// <summary>
        /// Assigns the backing fields directly, so construction raises no property-change
        /// notifications.
        /// </summary>
        public GeoCoordinate(Guid id, double lon, double lat)
        {
            _ID = id;
            _Longitude = lon;
            _Latitude = lat;
        }
    }
}
