using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Classes;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Events;
using TorleLor.Editor.Events.Arguments;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;

namespace TorleLor.Editor.Controls.Workspace
{
    /// <summary>
    /// Starting point to use the MacroItem in the WorkspaceCanvas. Use Virtual interface to overwrite functionality.
    /// </summary>
    public partial class MacroItemBase : EditorWorkspaceItem
    {
        #region Services

        /// <summary>
        /// Logic which manages the IO values of the single macro items
        /// </summary>
        public IEditorItemServiceManager ServiceManager { get; protected set; }

        /// <summary>
        /// Service which generates a SName for every Item
        /// </summary>
        public IEditorMacroSNameGenerator SNameGenerator { get; protected set; }

        #endregion Services

        #region Macro Information

        /// <summary>
        /// Contains informations about the macro which should be imported and his inputs/outputs
        /// </summary>
        public clsMacroVorlage UsedMacroTemplate { get; protected set; }

        /// <summary>
        /// Parser instance to parse metadata like Min/max
        /// </summary>
        public clsMacroTemplateMetaDataParser Parser { get; protected set; }

        /// <summary>
        /// Empty by default; derived items override it to supply their own description.
        /// </summary>
        public virtual string ItemDescription { get => string.Empty; }

        /// <summary>
        /// generated SName for macro in Simulation
        /// </summary>
        public string GeneratedSName { get; protected set; } = "";

        #endregion Macro Information

        #region Events

        /// <summary>
        /// Is called, when one of the IO elements is selected
        /// </summary>
        public event IOElementSelectedEventHandler IOElementSelected;

        /// <summary>
        /// Is called, when one of the IO elements is mouse entered
        /// </summary>
        public event IOElementMouseEnterEventHandler IOElementMouseEnter;

        /// <summary>
        /// Is called, when one of the IO elements is mouse leaved
        /// </summary>
        public event IOElementMouseLeaveEventHandler IOElementMouseLeave;

        #endregion Events

        #region untrivial properties

        /// <summary>
        /// Generated as the observable property HasIssues; setting it raises PropertyChanged only
        /// when the value actually changes, so bindings refresh without extra calls.
        /// </summary>
        [ObservableProperty]
        private bool _HasIssues = false;

        /// <summary>
        /// Exposed as IssueText; holds the message shown for the issue and starts empty, so an item
        /// without issues shows no text.
        /// </summary>
        [ObservableProperty]
        private string _IssueText = "";

        /// <summary>
        /// Exposed as DisplayName; starts empty rather than null, so bindings never receive null
        /// before a name is assigned.
        /// </summary>
        [ObservableProperty]
        private string _DisplayName = "";

        #endregion untrivial properties

        #region public members

        /// <summary>
        /// Returns a new empty list on each call, so the base item has no inputs and callers may
        /// change the result freely; derived items override this to expose their own elements.
        /// </summary>
        public virtual List<IIOElement> GetInputs() => [];

        public virtual List<IIOElement> GetOutputs() => [];

        #endregion public members

        #region protected methods

        protected void RaiseIOElementSelected(object sender, IOElementEventArgs e)
        {
            // The null-conditional invoke skips raising when nothing is subscribed; the sender is
            // passed through, so handlers see the original IO element rather than this item.
            IOElementSelected?.Invoke(sender, e);
        }

        protected void RaiseIOElementMouseEnter(object sender, IOElementEventArgs e)
        {
            IOElementMouseEnter?.Invoke(sender, e);
        }

        protected void RaiseIOElementMouseLeave(object sender, IOElementEventArgs e)
        {
            IOElementMouseLeave?.Invoke(sender, e);
        }

        #endregion protected methods
    }
}
