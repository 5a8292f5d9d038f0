/*
 * Holds shared test doubles and a prebuilt editor page for the page export tests. Fake is a
 * DispatchProxy that logs each call and answers from its Returns table. When no entry exists, it
 * gives a default instance for value types and null for everything else. PageFixture builds an
 * item cache with fresh IDs per instance. Its static helpers build editor caches, resource caches
 * and the service manager from whichever models a test passes, so source and target can differ.
 */
using System.Reflection;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;

namespace TorleLor.Tests.Editor.Pages;

/// <summary>Records calls as "Method: first argument"; answers from Returns by member name.</summary>
public class Fake<T> : DispatchProxy where T : class
{
    public List<string> Calls { get; } = [];
    public Dictionary<string, object?> Returns { get; } = [];

    public static (T Proxy, Fake<T> Fake) Create()
    {
        var proxy = DispatchProxy.Create<T, Fake<T>>();
        // DispatchProxy.Create returns the proxy typed as T; its runtime type derives from Fake,
        // so a cast through object reaches the recorded state.
        return (proxy, (Fake<T>)(object)proxy);
    }

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        // Property getters arrive here as get_ plus the property name, which is why Returns keys
        // use that form.
        Calls.Add($"{method!.Name}: {args?.FirstOrDefault()}");
        if (Returns.TryGetValue(method.Name, out var value)) return value;
        var type = method.ReturnType;
        // Unknown value-type members get a parameterless instance, such as 0 or false; void and
        // reference types give null, so a Task-returning method without an entry gives null.
        return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
    }
}

/// <summary>
/// One editor page as the workspace stores it: variable OUTSIDE_T feeds the required placeholder
/// input TSource of a heat-pump function, whose output "$NAME$_PEl" feeds variable HP_POWER.
/// </summary>
public class PageFixture
{
    // A model template as the server delivers it (meta line, then the body).
    public const string TemplateText =
        "'Meta: {\"sname\":\"HP_Model\",\"header\":\"Heat pump\"," +
        "\"inputDK\":[{\"pname\":\"TSource\",\"header\":\"Source temperature\",\"is_required\":true,\"iotype\":1}]," +
        "\"outputDK\":[{\"sname\":\"$NAME$_PEl\",\"is_placeholder\":false,\"dktype\":3,\"iotype\":2}]}\n" +
        "Sub Main()\n  SI.MacroWert(\"x\") = 1\nEnd Sub";

    /// <summary>
    /// These are static, so every fixture and editor cache share the same template and model IDs,
    /// and source and target services see matching models.
    /// </summary>
    public static readonly clsMacroVorlage Template = new() { sName = "HP_Model", MacroText = TemplateText };
    public static readonly SimulationModelInfo HeatPumpModel = new() { SimulationModelId = Guid.NewGuid(), Name = "Heat pump", TypeName = "HP_Model" };
    public static readonly SimulationModelInfo VariableModel = new() { SimulationModelId = Guid.NewGuid(), Name = "Variable", TypeName = "DataKonfig" };

    public EditorItemCache Cache { get; } = new();
    public MacroItemData Macro { get; }
    public IOItemData TSource { get; }
    public DataKonfigItemData Outside { get; }
    public DataKonfigItemData Power { get; }
    public ConnectionItemData InConnection { get; }
    public ConnectionItemData OutConnection { get; }

    public PageFixture(string macroSName = "M1")
    {
        var macroId = Guid.NewGuid();
        // TSource is both required and a placeholder; the export records the required flag, and
        // the round-trip test checks it.
        TSource = Io(macroId, "TSource", IOElementType.Input, required: true, placeholder: true);
        var pEl = Io(macroId, "$NAME$_PEl", IOElementType.Output);
        Macro = new MacroItemData(macroId, HeatPumpModel.SimulationModelId, "HP_Model", macroSName, "Heat pump 1", [TSource], [pEl], (100, 50));
        Cache.MacroData.Add(macroId, Macro);

        Outside = Variable("OUTSIDE_T", out var outsideOut);
        Power = Variable("HP_POWER", out _);
        InConnection = Connect(outsideOut.ID, TSource.ID);
        // Each variable has one input and one output; HP_POWER is fed through its single input.
        OutConnection = Connect(pEl.ID, Power.Inputs.Keys.Single());
    }

    private IOItemData Io(Guid parentId, string name, IOElementType type, bool required = false, bool placeholder = false)
    {
        var io = new IOItemData { ID = Guid.NewGuid(), ParentID = parentId, IOName = name, IOElementType = type,
            IODKType = clsDataKonfig.DataKonfigTyp._Numeric, IsRequired = required, IsPlaceholder = placeholder };
        Cache.IOData.Add(io.ID, io);
        return io;
    }

    private DataKonfigItemData Variable(string name, out IOItemData output)
    {
        var id = Guid.NewGuid();
        var input = Io(id, "Input", IOElementType.Input);
        output = Io(id, "Output", IOElementType.Output);
        var dk = new DataKonfigItemData(id, VariableModel.SimulationModelId, new clsDataKonfig { sName = name }, (0, 0), [input], [output]);
        Cache.DataKonfigData.Add(id, dk);
        return dk;
    }

    private ConnectionItemData Connect(Guid outputId, Guid inputId)
    {
        // The constructor takes the input ID before the output ID, the reverse of this method's
        // parameters.
        var connection = new ConnectionItemData(Guid.NewGuid(), inputId, outputId);
        Cache.ConnectionData.Add(connection.ID, connection);
        return connection;
    }

    public static EditorCacheService EditorCache(params string[] dataKonfigs)
    {
        var cache = new EditorCacheService(new StrongReferenceMessenger());
        foreach (var name in dataKonfigs) cache.DataKonfigs.Add(new clsDataKonfig { sName = name });
        // Only the heat-pump model gets an editor model; variable names passed in become cached
        // DataKonfigs, as the round-trip target does with OUTSIDE_T.
        cache.EditorModelsByModelId.Add(HeatPumpModel.SimulationModelId, new EditorModel(HeatPumpModel.SimulationModelId, Template, HeatPumpModel));
        return cache;
    }

    public static ISimulationResourceCacheService Resources(params SimulationModelInfo[] models)
    {
        var (proxy, fake) = Fake<ISimulationResourceCacheService>.Create();
        // Models are keyed by SimulationModelId, forming the dictionary that the fake
        // SimulationModels getter returns.
        fake.Returns["get_SimulationModels"] = models.ToDictionary(x => x.SimulationModelId);
        return proxy;
    }

    public static (PageSynchronisationServiceManager Manager, Fake<ILoggingManager> Log) Services(EditorCacheService cache, params SimulationModelInfo[] models)
    {
        var (logger, log) = Fake<ILoggingManager>.Create();
        // The logger fake is returned alongside the manager so tests can inspect the logged calls.
        return (new PageSynchronisationServiceManager(cache, Resources(models), new EditorNameGeneratorService(), logger), log);
    }
}
