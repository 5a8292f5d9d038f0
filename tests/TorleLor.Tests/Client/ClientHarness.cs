using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SiMon_Common.Enums;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages.Async;
using SiMon_Common.Models;
using SiMon_Common.ReturnValues;
using SiMon_Common.Services.Notifications;
using TorleLor.Api;
using TorleLor.Client.Library;
using TorleLor.Client.Library.Interfaces;
using TorleLor.Client.Library.Services;

namespace TorleLor.Tests.Client;

/// <summary>
/// Client test classes share this collection, so they run one after another.
/// </summary>
[CollectionDefinition("Client")]
public class ClientCollection;

/// <summary>
/// The client as the program builds it: the 003 Bootstrapper registrations with the HTTP clients
/// pointed at an API stand-in started on a free loopback port. Local state lives in a temp folder
/// (SQLite file, help files); dialogs are answered from <see cref="Dialogs"/>; every notification
/// shown is kept in <see cref="Shown"/>. Use per test: <c>await using var h = await ClientHarness.StartAsync();</c>
/// </summary>
public sealed class ClientHarness : IAsyncDisposable
{
    /// <summary>The bootstrapper the program subclasses, with the test's local services.</summary>
    private sealed class TestBootstrapper(IServiceCollection services, IConfiguration configuration, ClientHarness harness)
        : Bootstrapper(services, configuration)
    {
        public override void AddCustomServices()
        {
            base.AddCustomServices();
            ServiceCollection.AddSingleton(_Configuration);
            // One messenger per client, so clients of parallel tests never hear each other.
            ServiceCollection.AddSingleton<IMessenger>(harness.Messenger);
            ServiceCollection.AddSingleton<IClientSqliteHandler>(new TestSqliteHandler(harness.DatabasePath));
            AddDialogService(harness.Dialogs);
            AddClipboardService<RecordingClipboard>();
            harness._AddServices?.Invoke(ServiceCollection);
        }
    }

    /// <summary>Keeps what the client copies (the program's default here copies nothing).</summary>
    public sealed class RecordingClipboard : IClipboardService
    {
        public ConcurrentQueue<string> Copied { get; } = new();
        public void CopyToClipboard(string text) => Copied.Enqueue(text);
    }

    private sealed class TestSqliteHandler : ClientSqliteHandler
    {
        public TestSqliteHandler(string path) { DatabasePath = path; }
    }

    private readonly ConcurrentQueue<Notification> _Shown = new();
    private Action<IServiceCollection>? _AddServices;
    private ServiceProvider? _Provider;

    public WebApplication? Api { get; private set; }
    /// <summary>The stand-in's address, e.g. "http://127.0.0.1:41234".</summary>
    public string ApiUrl { get; private set; } = "";
    public int ApiPort => new Uri(ApiUrl).Port;
    public string TempFolder { get; } = Path.Combine(Path.GetTempPath(), "torlelor-client-" + Guid.NewGuid().ToString("N"));
    public string HelpFolder => Path.Combine(TempFolder, "help");
    public string DatabasePath => Path.Combine(TempFolder, "client.db3");
    public IMessenger Messenger { get; } = new WeakReferenceMessenger();
    public ScriptedDialogService Dialogs { get; }
    public RecordingClipboard Clipboard => (RecordingClipboard)Get<IClipboardService>();
    public IServiceProvider Services => _Provider!;
    /// <summary>Every notification shown so far, in order, with its current (e.g. finished) text.</summary>
    public IReadOnlyCollection<Notification> Shown => _Shown;

    private ClientHarness() => Dialogs = new ScriptedDialogService(Messenger);

    /// <param name="apiSubNr">Passed to AddHttpClients as the program does after a gateway login.</param>
    /// <param name="apiArgs">Arguments for the stand-in, e.g. "--ApiStandIn:InstanceNumber=3".</param>
    public static Task<ClientHarness> StartAsync(int? apiSubNr = null, params string[] apiArgs) => StartAsync(null, apiSubNr, apiArgs);

    /// <param name="addServices">Further registrations, made in AddCustomServices before the 003 placeholders, as the
    /// program joins parts from outside 003 (e.g. the dialog view models of 004 or the editor services of 007).</param>
    public static async Task<ClientHarness> StartAsync(Action<IServiceCollection>? addServices, int? apiSubNr = null, params string[] apiArgs)
    {
        var harness = new ClientHarness { _AddServices = addServices };
        try
        {
            Directory.CreateDirectory(harness.TempFolder);
            harness.Api = await ApiStandIn.StartAsync("http://127.0.0.1:0", apiArgs);
            harness.ApiUrl = harness.Api.Urls.First().TrimEnd('/');

            var configuration = Bootstrapper.BuildConfiguration(new()
            {
                { ClientConstants.ApiUrlKey, "http://127.0.0.1" },
                { ClientConstants.ApiPortKey, harness.ApiPort.ToString() },
                { ClientConstants.PathsHelpFilesKey, harness.HelpFolder },
            });
            var bootstrapper = new TestBootstrapper(new ServiceCollection(), configuration, harness);
            // HTTP clients before Build, as the program does; else Build adds fakes.
            harness._Provider = (ServiceProvider)bootstrapper.AddHttpClients(apiSubNr: apiSubNr).Build();

            var notifications = harness.Get<INotificationManagerService>().Notifications;
            notifications.CollectionChanged += harness.Notifications_CollectionChanged;
            return harness;
        }
        catch
        {
            await harness.DisposeAsync();
            throw;
        }
    }

    public T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    private void Notifications_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        foreach (var item in e.NewItems?.OfType<Notification>() ?? [])
        {
            _Shown.Enqueue(item);
            // A question nobody answers would block its caller for ever: cancel it after a while.
            if (item is QuestionNotification question)
                _ = Task.Delay(UnansweredQuestionTimeoutMs).ContinueWith(_ =>
                {
                    if (!question.ResultHasBeenSet) question.SetResultCommand.Execute(QuestionNotificationResult.Cancel);
                });
        }
    }

    public const int UnansweredQuestionTimeoutMs = 20000;

    /// <summary>Messages of all notifications shown so far.</summary>
    public List<string> Messages => _Shown.Select(x => x.Message).ToList();

    /// <summary>Waits until the condition holds (for async void navigation), failing after the timeout.</summary>
    public static async Task WaitUntil(Func<bool> condition, int timeoutMs = 15000)
    {
        var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        while (!condition())
        {
            if (DateTime.UtcNow > until) Assert.Fail("Condition not met in time");
            await Task.Delay(20);
        }
    }

    /// <summary>Answers the next question notification (e.g. the offline API question) once it shows.</summary>
    public async Task<QuestionNotification> AnswerQuestion(QuestionNotificationResult answer, int timeoutMs = 15000)
    {
        QuestionNotification? question = null;
        await WaitUntil(() => (question = _Shown.OfType<QuestionNotification>().FirstOrDefault(x => !x.ResultHasBeenSet)) != null, timeoutMs);
        question!.SetResultCommand.Execute(answer);
        return question;
    }

    /// <summary>Stops the stand-in, so the client finds the API unreachable.</summary>
    public async Task StopApiAsync()
    {
        if (Api is null) return;
        // Stopping first lets requests still under way finish before the server's services go.
        await Api.StopAsync();
        await Api.DisposeAsync();
        Api = null;
    }

    public async ValueTask DisposeAsync()
    {
        // Release callers still blocked on an unanswered question.
        foreach (var question in _Shown.OfType<QuestionNotification>().Where(x => !x.ResultHasBeenSet))
            question.SetResultCommand.Execute(QuestionNotificationResult.Cancel);
        if (_Provider is not null)
        {
            if (_Provider.GetService<IClientSqliteHandler>() is { } sqlite) await sqlite.CloseDatabaseConnection();
            await _Provider.DisposeAsync();
        }
        await StopApiAsync();
        try { if (Directory.Exists(TempFolder)) Directory.Delete(TempFolder, true); }
        catch (IOException) { }
    }
}

/// <summary>
/// Answers the client's dialogs from a script: each request takes the next entry of
/// <see cref="Answers"/> (string for text input or simple selection, string[] for paths and value
/// selections, YesNoCancelDialogResult for questions, (string, string) for a login, null to
/// cancel); with the script empty it cancels, as the program's empty dialog service does. Each
/// request is recorded in <see cref="Asked"/>.
/// </summary>
public sealed class ScriptedDialogService(IMessenger messenger) : IBasicDialogService
{
    public ConcurrentQueue<object?> Answers { get; } = new();
    public ConcurrentQueue<string> Asked { get; } = new();
    public bool ShowAnimations { get; set; }

    public IMessenger GetMessenger() => messenger;
    public object GetDialogOwner() => null!;

    public void Script(params object?[] answers)
    {
        foreach (var answer in answers) Answers.Enqueue(answer);
    }

    private T? Next<T>(string request)
    {
        Asked.Enqueue(request);
        if (!Answers.TryDequeue(out var answer) || answer is null) return default;
        return answer is T typed ? typed : throw new InvalidOperationException($"Scripted answer {answer} does not fit '{request}'");
    }

    private static MultipleInputDialogResult Many(string[]? values) => values is null ? Cancelled.Default : values.ToList();

    public Task<InputDialogResult> SendUserInputRequest(string message = "", string title = "", string suggestion = "")
        => Task.FromResult(Next<string>(message) is { } text ? (InputDialogResult)text : Cancelled.Default);

    public MultipleInputDialogResult SendFilePathRequest(string fileFilter = "", bool allowMultiSelect = false, string startupLocation = null!)
        => Many(Next<string[]>("file path " + fileFilter));

    public MultipleInputDialogResult SendDirectoryPathRequest(bool allowMultiSelect = false, string startupLocation = null!)
        => Many(Next<string[]>("directory path"));

    public Task<InputDialogResult> SendSimpleSelectionRequest(List<string> possibleChoices, string message = "", string title = "")
        => Task.FromResult(Next<string>(message) is { } choice ? (InputDialogResult)choice : Cancelled.Default);

    public Task<MultipleInputDialogResult> SendValueSelectionRequest(List<string> possibleChoices, List<string> preselectedChoices = null!, bool multipleChoicesAllowed = false, string message = "", string title = "")
        => Task.FromResult(Many(Next<string[]>(message)));

    public Task<ObservableCollection<GenericDialogSelectable>> SendGenericSelectionRequest(ObservableCollection<GenericDialogSelectable> possibleChoices, ObservableCollection<GenericDialogSelectable> preselectedChoices = null!, bool multipleChoicesAllowed = false, string message = "", string title = "")
    {
        var names = Next<string[]>(message) ?? [];
        return Task.FromResult(new ObservableCollection<GenericDialogSelectable>(possibleChoices.Where(x => names.Contains(x.ToString()))));
    }

    public Task<MultipleInputTupleDialogResult> SendValueDescriptionTupleSelectionRequest(List<(string Value, string Description)> possibleChoices, bool multipleChoicesAllowed = false, string message = "", string title = "")
    {
        var values = Next<string[]>(message);
        return Task.FromResult(values is null ? (MultipleInputTupleDialogResult)Cancelled.Default : possibleChoices.Where(x => values.Contains(x.Value)).ToList());
    }

    public Task<ColorDialogResult> SendColorSelectionRequest(DialogColor preselectedColor, string message = "", string title = "")
    {
        Asked.Enqueue(message);
        return Task.FromResult<ColorDialogResult>(new(Cancelled.Default));
    }

    public Task<bool> SendNotification(string title, string message)
    {
        Asked.Enqueue(message);
        return Task.FromResult(true);
    }

    public Task SendToast(string message)
    {
        Asked.Enqueue(message);
        return Task.CompletedTask;
    }

    public Task<YesNoCancelMessageResults> SendYesNoCancelRequest(string title, string message, string messageIdentifier, YesNoCancelDialogButtonFocus buttonFocus = YesNoCancelDialogButtonFocus.Negative, bool dontAskMeAgain = false, YesNoCancelDialogResult defaultAnswer = YesNoCancelDialogResult.Cancel, DialogIconKind iconKind = DialogIconKind.QuestionMark)
    {
        Asked.Enqueue(message);
        var result = Answers.TryDequeue(out var answer) && answer is YesNoCancelDialogResult scripted ? scripted : YesNoCancelDialogResult.Cancel;
        return Task.FromResult(new YesNoCancelMessageResults(result, false));
    }

    public Task<PasswordDialogResult> SendPasswordRequest(string title, string message)
        => Task.FromResult(Next<string>(message) is { } password ? (PasswordDialogResult)new PasswordInput(password) : Cancelled.Default);

    public Task<string> SendNumpadPasswordRequest(bool showInput, Func<string, bool> verificationFunction = null!, string passwordIncorrectMessage = "Password incorrect")
        => Task.FromResult(Next<string>("numpad password") ?? "");

    public Task<(string username, string password)> SendLoginRequest(string title, string message)
    {
        Asked.Enqueue(message);
        return Task.FromResult(Answers.TryDequeue(out var answer) && answer is ValueTuple<string, string> login ? login : (string.Empty, string.Empty));
    }
}
