/*
 * Collects login input for the start window and hands it on through events rather than connecting
 * itself. The constructor seeds host and port from configuration. `ConnectStatic` checks host and
 * port and then raises `OnStaticLogin`, while `ConnectLogin` checks username and password and then
 * raises `OnLogin` with the gateway address. A failed check shows one error growl instead of
 * raising an event.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using HandyControl.Controls;
using Microsoft.Extensions.Configuration;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.WPF.ViewModels;

public partial class InitialLoginViewModel : ObservableObject
{
    public InitialLoginViewModel(IConfiguration config, string gatewayUrl = null)
    {

        // The keys `api:url` and `api:port` may be absent; missing values fall back to localhost
        // and 60161, so `Ip` and `Port` are non-null after construction.
        var ip = config["api:url"];
        var port = config["api:port"];
        if (ip == null) ip = "localhost";
        if (port == null) port = "60161";
        Ip = ip;
        Port = port;
        Configuration = config;

        // A null `gatewayUrl` leaves `AllowGatewayIpSelection` false; any non-null value, even an
        // empty string, enables it.
        GatewayIp = gatewayUrl;
        AllowGatewayIpSelection = GatewayIp is not null;
    }

    public delegate void InitalLoginHandler(object sender, InitialLoginEventArgs e);
    public delegate void InitalStaticLoginHandler(object sender, InitialStaticLoginEventArgs e);
    public event InitalStaticLoginHandler OnStaticLogin;
    public event InitalLoginHandler OnLogin;

    [ObservableProperty]
    string username = "";

    [ObservableProperty]
    string password = "";

    [ObservableProperty]
    string ip;

    [ObservableProperty]
    string port;

    [ObservableProperty]
    IConfiguration configuration;

    [ObservableProperty]
    string gatewayIp;

    [ObservableProperty]
    bool allowGatewayIpSelection;

    static void ShowGrowl(string message)
    {
        // Clearing the growl panel under the `LoginFailedGrowl` token first keeps only the latest
        // error on screen instead of stacking repeats.
        Growl.Clear("LoginFailedGrowl");
        Growl.Error(message, "LoginFailedGrowl");
    }

    public static void ShowLoginNotSuccesfull(string message = "Login failed")
    {
        ShowGrowl(message);
    }

    [RelayCommand]
    void ConnectStatic()
    {
        // Only the empty string is rejected; whitespace-only values pass the check and reach the
        // event.
        if (Ip == "")
        {
            ShowGrowl("Url not set");
        }
        else if (Port == "")
        {
            ShowGrowl("Port not set");
        }
        else
            OnStaticLogin?.Invoke(this, new InitialStaticLoginEventArgs(Ip, Port, Configuration));
    }

    [RelayCommand]
    void ConnectLogin()
    {
        // `Username` is checked before `Password`, so only the first missing field is reported.
        if (Username == "")
        {
            ShowGrowl("Please enter a username");
        }
        else if (Password == "")
        {
            ShowGrowl("Please enter a password");
        }
        else
            OnLogin?.Invoke(this, new InitialLoginEventArgs(Username, Password, Configuration, GatewayIp));
    }
}

public class InitialStaticLoginEventArgs : EventArgs
{
    public InitialStaticLoginEventArgs(string ip, string port, IConfiguration config)
    {
        Ip = ip;
        Port = port;
        Configuration = config;
    }
    public string Ip
    {
        get;
        set;
    }
    public string Port
    {
        get;
        set;
    }
    public IConfiguration Configuration
    {
        get;
        set;
    }
}

public class InitialLoginEventArgs : EventArgs
{
    public InitialLoginEventArgs(string username, string password, IConfiguration config, string ip = null)
    {
        Username = username;
        Password = password;
        Ip = ip;
        Configuration = config;
    }
    public string Username
    {
        get;
        set;
    }
    public string Password
    {
        get;
        set;
    }
    public string Ip
    {
        get;
        set;
    }
    public IConfiguration Configuration
    {
        get;
        set;
    }
}
