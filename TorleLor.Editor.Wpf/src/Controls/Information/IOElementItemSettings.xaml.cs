/*
 * Lets the user edit one IOElement in a settings panel and writes only the edited values back
 * through the cache manager. The constructor copies the element's values into observable
 * properties and only then subscribes to PropertyChanged, so the initial load is not treated as an
 * edit. After that, every property change is recorded as unsaved, and changes to the input mode,
 * the fixed value or the check flag re-run the plausibility check. Saving goes through the
 * recorded names in a fixed order. Switching from DataKonfig to a fixed value while the element
 * has a connection first asks the user through the dialog service.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Classes;
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Services;

namespace TorleLor.Editor.Controls.Information;

public partial class IOElementItemSettings : EditorItemSettingsBase
{
    /// <summary>
    /// Performs every write-back on save and answers whether the element still has a connection.
    /// </summary>
    private readonly EditorItemCacheManagerWpf _ItemCacheManager;
    /// <summary>
    /// Typed reference to the edited element, which save and the switch check read from.
    /// </summary>
    private readonly IOElement                 _IOItem;
    private readonly IBasicDialogService       _DialogService;

    #region Observable Properties
    /// <summary>
    /// Display Name of the item.
    /// </summary>
    [ObservableProperty] private string _DisplayName = "";
    /// <summary>
    /// Indicates whether the item has MetaProperties (true) or not (false).
    /// </summary>
    [ObservableProperty] private bool _HasMetaProperties;
    /// <summary>
    /// Observable collection of meta properties.
    /// </summary>
    [ObservableProperty] private ObservableCollection<clsStringStringKeyVal> _MetaProperties;
    /// <summary>
    /// IO element type.
    /// </summary>
    [ObservableProperty] private IOElementType                                _IOElementType;
    /// <summary>
    /// Defines if the value for the element should be loaded from DataKonfig or from FixedValue.
    /// </summary>
    [ObservableProperty] private MetaValueInputType                           _MetaValueInputType;
    /// <summary>
    /// Defines the value type (see <see cref="clsDataKonfig.DataKonfigTyp"/>) that the element should return from DK.
    /// </summary>
    [ObservableProperty] private clsDataKonfig.DataKonfigTyp                  _DataKonfigValueType;
    /// <summary>
    /// Defines a fixed value what the element should return.
    /// </summary>
    [ObservableProperty] private string                                       _FixedValue = "";
    /// <summary>
    /// Indicates if the element is obsolete or not.
    /// </summary>
    [ObservableProperty] private bool                                         _IsObsolete;
    /// <summary>
    /// Position of the element.
    /// </summary>
    [ObservableProperty] private int _Position;
    
    [ObservableProperty] private bool _IsValueImplausible;
    #endregion

    /// <summary>
    /// Check the plausibility ob the FixedValue against the DataKonfig type
    /// </summary>
    [ObservableProperty] private bool _CheckValuePlausibility = true;
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="itemCacheManager"></param>
    /// <param name="dialogService"></param>
    /// <param name="item"></param>
    public IOElementItemSettings(EditorItemCacheManagerWpf itemCacheManager, IBasicDialogService dialogService, IOElement item)
    {
        InitializeComponent();

        // _Item and _IOItem point to the same element; CleanUp clears only _Item.
        _ItemCacheManager = itemCacheManager;
        _Item             = item;
        _DialogService    = dialogService;
        _IOItem = item;

        // A null name shows as "Unnamed io", and a null fixed value becomes an empty string.
        DisplayName          = item.DisplayName ?? "Unnamed io";
        MetaProperties       = item.MetaProperties;
        HasMetaProperties    = MetaProperties.Count > 0;
        IOElementType        = item.IOElementType;
        MetaValueInputType   = item.MetaValueInputType;
        DataKonfigValueType  = item.IODKType;
        FixedValue           = item.FixedValue ?? "";
        IsObsolete           = item.IsObsolete;
        Position             = item.Position;
        CheckPlausibility( );

        // The subscription comes after the assignments above, so loading the item does not mark
        // anything as unsaved.
        PropertyChanged += IOElementItemSettings_PropertyChanged;
        
        // Checking a radio button fires RadioButton_Checked. It sets MetaValueInputType to the
        // value it already has, and the generated setter raises no change for an equal value, so
        // nothing is marked unsaved. Any other enum value leaves both buttons unchecked.
        switch ( item.MetaValueInputType )
        {
            case MetaValueInputType.DataKonfig:
                DataKonfig_RadioButton.IsChecked = true;
                break;
            case MetaValueInputType.FixValue:
                FixValue_RadioButton.IsChecked = true;
                break;
        }
    }
    
    /// <summary>
    /// Every named property change goes to SetUnsaved, including IsValueImplausible and
    /// CheckValuePlausibility, but save writes back only DisplayName, MetaValueInputType,
    /// FixedValue and Position.
    /// </summary>
    private void IOElementItemSettings_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
        var changedItem = e.PropertyName;
        if ( string.IsNullOrWhiteSpace( changedItem ) ) return;

        SetUnsaved( changedItem );

        switch ( changedItem )
        {
            case nameof(MetaValueInputType) or nameof(FixedValue) or nameof(CheckValuePlausibility):
                CheckPlausibility( );
                break;
        }
    }
    
    /// <summary>
    /// Disconnect events, etc... from the item
    /// </summary>
    public override void CleanUp( )
    {
        _Item    = null;
    }
    
    #region Event Handlers
    /// <summary>
    /// Writes the unsaved properties in order: name, input mode (which may await a confirmation
    /// dialog), fixed value, then position. savedProperties lists what was written and is passed to
    /// OnItemSaved.
    /// </summary>
    private async void SaveChanges_Button_Click( object sender, RoutedEventArgs e )
    {
        var item = _IOItem;
        if ( item is null ) return;
        
        if ( !HasUnsavedChanges )
        {
            RaiseToastMessage( "No changes to save" );
            return;
        }

        var savedProperties = new List<string>();
        
        // Check first for name changes
        if ( _UnsavedProperties.Contains( nameof(DisplayName) ) )
        {
            _ItemCacheManager.UpdateDisplayName( item, DisplayName );
            savedProperties.Add( nameof(DisplayName) );
        }

        if ( _UnsavedProperties.Contains( nameof(MetaValueInputType) ) )
        {
            // If the switch is declined, the input mode is not written, and the later properties
            // are still saved.
            var handled = await HandleCheckMetaValueInputSwitch( item );
            // Only continue saving if all went well
            if ( handled )
            {
                _ItemCacheManager.UpdateInputMetaValueType( item, MetaValueInputType );
                savedProperties.Add( nameof(MetaValueInputType) );
            }
        }

        if ( _UnsavedProperties.Contains( nameof(FixedValue) ) )
        {
            _ItemCacheManager.UpdateInputFixValue( item, FixedValue );
            savedProperties.Add( nameof(FixedValue) );
        }

        if ( _UnsavedProperties.Contains( nameof(Position) ) )
        {
            _ItemCacheManager.UpdateIOPosition( item, Position );
            savedProperties.Add( nameof(Position) );
        }
        
        HasUnsavedChanges = false;
        OnItemSaved( item, savedProperties );
    }

    /// <summary>
    /// Compares the element's stored mode with the panel's mode. It returns true in every case
    /// except DataKonfig to FixValue on an element that has a connection, where the result depends
    /// on the dialog. Example: stored DataKonfig, panel FixValue, connected, user answers No: the
    /// panel reverts to DataKonfig and the method returns false.
    /// </summary>
    private async Task<bool> HandleCheckMetaValueInputSwitch( IOElement item )
    {
        var itemType = item.MetaValueInputType;
        var currentType = MetaValueInputType;
        
        // No change no proceed
        if ( itemType == currentType ) return true;
        // No check if it isnt the correct switch
        if ( itemType != MetaValueInputType.DataKonfig || currentType != MetaValueInputType.FixValue ) return true;
        
        var hasConnection = _ItemCacheManager.HasConnection( item );
        // No connection so proceed
        if ( !hasConnection ) return true;
        
        // The user is asked before the connection is removed.
        var result = await _DialogService.SendYesNoCancelRequest(
            "Continue saving?",
            "Setting the input data type to fixed value will remove the existing connection. Continue?",
            "HideConfirmationWhenDeleting",
            SiMon_Common.Messages.Async.YesNoCancelDialogButtonFocus.Positive,
            true,
            SiMon_Common.Messages.Async.YesNoCancelDialogResult.Yes,
            SiMon_Common.Enums.DialogIconKind.Warning
        );

        // Cancel
        if ( result is null ) return false;
        
        var selectedResult = result.Result;
        // Abort
        if ( selectedResult != SiMon_Common.Messages.Async.YesNoCancelDialogResult.Yes )
        {
            // This assignment raises PropertyChanged, which marks the mode unsaved again and
            // re-runs the plausibility check.
            MetaValueInputType = MetaValueInputType.DataKonfig;
        }
        // Only proceed if confirmed
        return selectedResult == SiMon_Common.Messages.Async.YesNoCancelDialogResult.Yes;
    }
    
    /// <summary>
    /// Handler for closing the flyout
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CloseFlyout_Button_Click( object sender, RoutedEventArgs e )
    {
        RaiseCloseRequest( );
    }

    /// <summary>
    /// Event Handler for switching between DK and Fix Value Mode
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void RadioButton_Checked( object sender, RoutedEventArgs e )
    {
        // Only senders whose Tag holds a MetaValueInputType, set from XAML with x:Static, change
        // the mode.
        if (sender is not FrameworkElement el) return;
        
        if ( el.Tag is not MetaValueInputType type ) return;
        
        MetaValueInputType = type;
    }

    private void CheckPlausibility( )
    {
        // IsValueImplausible is cleared when DataKonfig mode is selected or checking is turned
        // off.
        if ( MetaValueInputType != MetaValueInputType.FixValue || !CheckValuePlausibility )
        {
            IsValueImplausible = false;
        }
        else
        {
            var fixedValue = FixedValue;
            // Example: in FixValue mode with checking on, a value that HasDKValueCorrectFormat
            // rejects for the current DataKonfigValueType sets IsValueImplausible to true.
            var implausible = !modValuePlausibility.HasDKValueCorrectFormat( DataKonfigValueType, fixedValue );
            IsValueImplausible = implausible;
        }
    }
    #endregion
}
