/*
 * Checks ModelConfigurationViewModel when it is navigated to one item and then to another. Its
 * services are DispatchProxy fakes that answer property getters by name. The resource cache knows
 * one simulation model, and the configuration storage reached through the user state holds one
 * configuration with instance id model_Pump. Opening the Pump item first shows that configurations
 * exist. Opening the Boiler item, whose model offers no storable configuration, must then reset
 * the dialog so nothing from the previous item remains.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Services;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.ViewModels.Dialogs;
using TorleLor.Tests.Editor.Pages;
using TorleLor.Tests.Editor.Workspace;

namespace TorleLor.Tests.Editor.Dialogs;

public class ModelConfigurationDialogTests
{
    [Fact]
    public void Open_ShowsTheItemWithoutUnsavedEdits_AndAModelWithoutStorableConfigurationOffersNone_EvenAfterOneWithAStoredConfiguration()
    {
        var model = new SimulationModelInfo { SimulationModelId = Guid.NewGuid(), Name = "Heat pump", TypeName = "HP_Model" };
        var (cache, cacheFake) = Fake<ISimulationResourceCacheService>.Create();
        // Getters are keyed as get_ plus the property name, the name the runtime gives a
        // property's accessor method.
        cacheFake.Returns["get_SimulationModels"] = new Dictionary<Guid, SimulationModelInfo> { [model.SimulationModelId] = model };
        var (services, servicesFake) = Fake<IEditorItemServiceManager>.Create();
        servicesFake.Returns["get_SimulationResourceCache"] = cache;
        var (storage, storageFake) = Fake<IDefinitionConfigurationManager>.Create();
        storageFake.Returns["get_ModelConfigurations"] = new ObservableCollection<ModelConfiguration> { new() { InstanceId = "model_Pump" } };
        var (userState, userStateFake) = Fake<IUserStateService>.Create();
        userStateFake.Returns["get_ConfigurationStorage"] = storage;
        servicesFake.Returns["get_UserStateService"] = userState;
        var dialog = new ModelConfigurationViewModel(services, new StrongReferenceMessenger());
        var item = new FakeMacro("Boiler") { ExecutionPriority = 3, ModelId = model.SimulationModelId };
        dialog.OnNavigation(new OpenModelConfigurationMessage(null!, new FakeMacro("Pump")));
        // This precondition makes the later false HasConfigurations meaningful: the state really
        // was set by the first item and then cleared.
        Assert.True(dialog.HasConfigurations);

        dialog.OnNavigation(new OpenModelConfigurationMessage(null!, item));

        // Name and priority come from the item; the tuple compares both in one assertion.
        Assert.Equal(("Boiler", 3), (dialog.DisplayName, dialog.ExecutionPriority));
        Assert.False(dialog.HasUnsavedChanges);
        Assert.False(dialog.HasStorableConfigurations);
        Assert.Empty(dialog.AvailableConfigurations);
        Assert.Null(dialog.CurrentConfiguration);
        Assert.False(dialog.HasConfigurations);
    }
}
