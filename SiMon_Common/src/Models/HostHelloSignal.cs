/*
 * Records one host announcement: its hostname, the endpoint it was sent from and a port, exposed
 * as observable properties for binding. LastPing starts at creation time, and the readable address
 * strings are computed once from the endpoint.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Net;

namespace SiMon_Common.Models;

public partial class HostHelloSignal : ObservableObject
{
    public HostHelloSignal(string hostname, IPEndPoint senderEndPoint, int port = 80)
    {
        Hostname = hostname;
        SenderEndPoint = senderEndPoint;
        // Local time, not UTC; later updates through the generated LastPing setter should use the
        // same clock.
        LastPing = DateTime.Now;

        // ReadableSenderIP keeps the endpoint's port in its text, while ReadableSenderIPOnly holds
        // just the address.
        ReadableSenderIP = senderEndPoint.ToString();
        ReadableSenderIPOnly = senderEndPoint.Address.ToString();

        // This port is separate from the sender endpoint's port and defaults to 80.
        Port = port;
    }

    public IPEndPoint SenderEndPoint { get; }

    [ObservableProperty]
    private string _Hostname = string.Empty;

    [ObservableProperty]
    private DateTime _LastPing;

    [ObservableProperty]
    private string _ReadableSenderIP = string.Empty;

    [ObservableProperty]
    private string _ReadableSenderIPOnly = string.Empty;

    [ObservableProperty]
    private int _Port = 80;
}
