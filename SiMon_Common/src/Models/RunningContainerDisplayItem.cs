/*
 * Builds an observable display row from found container data, copying ID, creation time, name and
 * port out of its running-container and startup parts and keeping the source object.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Common.ReturnValues;
using System;

namespace SiMon_Common.Models
{
    public partial class RunningContainerDisplayItem : ObservableObject
    {
        [ObservableProperty]
        string _ContainerID;

        [ObservableProperty]
        string _ShortContainerID;

        [ObservableProperty]
        string _ContainerName;

        [ObservableProperty]
        int _ContainerPort;

        [ObservableProperty]
        DateTime _Created;

        [ObservableProperty]
        FoundContainerAndData _ContainerData;

        public RunningContainerDisplayItem(FoundContainerAndData data) 
        {
            ContainerData = data;
            ContainerID = data.RunningContainer.ContainerID;
            // Substring(0, 12) needs an ID of at least 12 characters or it throws
            // ArgumentOutOfRangeException; a 64-character ID, for example, keeps its first 12.
            ShortContainerID = ContainerID.Substring(0, 12);
            Created = data.RunningContainer.Created;
            ContainerName = data.StartupData.ContainerName;
            ContainerPort = data.StartupData.ContainerPort;
        }
    }
}
