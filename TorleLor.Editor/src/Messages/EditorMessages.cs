/*
 * Defines the message objects that editor components pass to one another: plain records and
 * classes that carry pages, layers, settings or macro references, and a small set of request
 * messages. RequestMacroInstanceOccurencesMessage and ToggleMacroIsActiveMessage derive from the
 * MVVM Toolkit's request message types, so a recipient replies with the paired result class and
 * the sender reads that reply. Most types only carry constructor values. The logic that matters
 * lives in the result types, which derive totals or fix their state at construction, and in
 * TriggerMacroMessage, whose factory methods decide which of its fields get filled.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Classes;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Shared;

namespace TorleLor.Editor.Messages
{
    public record PreloadPagesMessage(List<EditorPage> Pages);

    public record ShowPagePreloadWindowMessage();
    public record HidePagePreloadWindowMessage();

    /// <summary>
    /// Common base for the preview-selection messages; the protected constructor means only the
    /// derived selection types can be created.
    /// </summary>
    public abstract class PreviewItemSelectedMessage
    {
        protected PreviewItemSelectedMessage() { }
    }

    public class DatakonfigPreviewItemSelectedMessage : PreviewItemSelectedMessage
    {
        public clsDataKonfig Datakonfig { get; }
        public bool IsReadOnly { get; }

        public DatakonfigPreviewItemSelectedMessage(clsDataKonfig item, bool isReadOnly = false)
        {
            Datakonfig = item;
            IsReadOnly = isReadOnly;
        }
    }
    public class MacroTemplatePreviewItemSelectedMessage : PreviewItemSelectedMessage
    {
        public clsMacroVorlage Template { get; }
        public bool IsReadOnly { get; }

        public MacroTemplatePreviewItemSelectedMessage(clsMacroVorlage item)
        {
            Template = item;
        }
    }
    public class TextAnnotationPreviewItemSelectedMessage : PreviewItemSelectedMessage
    {
        public TextAnnotationPreviewItemSelectedMessage() { }
    }
    public class ImageAnnotationPreviewItemSelectedMessage : PreviewItemSelectedMessage
    {
        public string FileName { get; }
        public ImageAnnotationPreviewItemSelectedMessage(string fileName)
        {
            FileName = fileName;
        }
    }

    public record RefreshDatakonfigInputsMessage(Guid DKItemID, bool IsRemoval, string DKSName = null, bool IsBasicRefresh = false);

    public record RefreshItemReferencesMessage(List<DataKonfigTriggerMacro> TriggerMacros);


    /// <summary>
    /// The sender receives the count of uses of Template through the toolkit's reply mechanism, as
    /// a RequestMacroInstanceOccurencesResult.
    /// </summary>
    public class RequestMacroInstanceOccurencesMessage : RequestMessage<RequestMacroInstanceOccurencesResult>
    {
        public clsMacroVorlage Template { get; }

        public RequestMacroInstanceOccurencesMessage(clsMacroVorlage template)
        {
            Template = template;
        }
    }

    public class RequestMacroInstanceOccurencesResult
    {
        public int TotalCount { get; }
        /// <summary>
        /// The empty initializer is replaced by the constructor argument, so PageCounts is whatever
        /// dictionary the caller passed, not a copy.
        /// </summary>
        public Dictionary<EditorPageWrapper, int> PageCounts { get; } = [];

        public RequestMacroInstanceOccurencesResult(Dictionary<EditorPageWrapper, int> pageCounts)
        {
            PageCounts = pageCounts;

            // TotalCount is summed once, here, so later edits to the dictionary do not change it.
            // For example, counts of 2 and 3 on two pages give TotalCount 5. An empty dictionary
            // gives 0, and a null one makes the foreach throw.
            foreach (var kvp in PageCounts)
            {
                TotalCount += kvp.Value;
            }
        }
    }

    public record SaveCurrentConfigurationMessage();
    public class SaveCurrentPageLayersMessage
    {
        public List<EditorPageLayer> Layers { get; }

        public SaveCurrentPageLayersMessage(List<EditorPageLayer> layers)
        {
            Layers = layers;
        }
    }
    public class SaveCurrentSettingsMessage
    {
        public WorkspaceSettings Settings { get; }

        public SaveCurrentSettingsMessage(WorkspaceSettings settings)
        {
            Settings = settings;
        }
    }

    public record SelectActivePageMessage(EditorPageWrapper PageWrapper);
    public class SetConnectionItemMacroReferenceMessage(List<DataKonfigTriggerMacro> triggerMacros)
    {
        /// <summary>
        /// Copies the caller's list into a new list, with null becoming empty, so changes the
        /// sender makes afterwards do not reach the recipient.
        /// </summary>
        public List<DataKonfigTriggerMacro> TriggerMacros { get; } = [.. (triggerMacros ?? [])];
    }

    public class SetMacroItemOutputDKsMessage
    {
        public SetMacroItemOutputDKsMessage()
        {
        }
    }

    public class SetMacroItemReferencesMessage
    {
        public SetMacroItemReferencesMessage()
        {
        }
    }

    public record SetWorkspaceManagerMessage(IEditorWorkspaceManager Manager);


    public record ShowMacroOccuranceDetailsMessage(MacroLimitData Data);


    /// <summary>
    /// The reply is asynchronous. A recipient answers with a ToggleMacroIsActiveResult that tells
    /// success from failure.
    /// </summary>
    public class ToggleMacroIsActiveMessage : AsyncRequestMessage<ToggleMacroIsActiveResult>, SiMon_Common.Interfaces.IMessage
    {
        public string MacroSName { get; }
        public bool HasFixValue { get; }
        public bool FixValue { get; }

        public ToggleMacroIsActiveMessage(string macroSName, bool? fixValue = null)
        {
            MacroSName = macroSName;

            // With no fixValue, HasFixValue and FixValue both stay false. Recipients must
            // therefore check HasFixValue before reading FixValue: passing false sets HasFixValue
            // true and FixValue false, which is a different request from passing null.
            if (fixValue.HasValue)
            {
                FixValue = fixValue.Value;
                HasFixValue = true;
            }
        }
    }

    public class ToggleMacroIsActiveResult
    {
        public bool HasIssues { get; }
        public bool Status { get; }
        public string Message { get; }

        /// <summary>
        /// Instances come only from Success and Failure. On failure Status stays false and Message
        /// holds the given text. On success Message is the fixed "No issues" text.
        /// </summary>
        private ToggleMacroIsActiveResult(string message)
        {
            HasIssues = true;
            Message = message;
        }
        private ToggleMacroIsActiveResult(bool status)
        {
            HasIssues = false;
            Status = status;
            Message = "No issues";
        }

        public static ToggleMacroIsActiveResult Success(bool status) => new(status);
        public static ToggleMacroIsActiveResult Failure(string message) => new(message);
    }

    /// <summary>
    /// There are two ways to build this message. The object-based ForMacro and ForTemplate
    /// overloads fill both the object and its name. The name-based overloads fill only the name and
    /// set OnlyNamesAreSet, which leaves Macro and Template null.
    /// </summary>
    public class TriggerMacroMessage : SiMon_Common.Interfaces.IMessage
    {
        // FullSet
        public clsMacro Macro { get; }
        public clsMacroVorlage Template { get; }

        // NamesOnly
        public string MacroName { get; }
        public string TemplateName { get; }

        public ManualMacroInvokeType MacroType { get; }
        public string Trigger { get; }
        public bool RequestTrigger { get; }
        public bool OnlyNamesAreSet { get; }

        private TriggerMacroMessage(clsMacro macro, bool requestTrigger, string trigger = "")
        {
            // The macro must not be null, because its sName is read right away.
            MacroName = macro.sName;
            Macro = macro;
            RequestTrigger = requestTrigger;
            // A null trigger becomes an empty string, so recipients never see a null Trigger.
            Trigger = trigger ?? "";
            MacroType = ManualMacroInvokeType.macro;
        }

        private TriggerMacroMessage(clsMacroVorlage macro, bool requestTrigger, string trigger = "")
        {
            TemplateName = macro.sName;
            Template = macro;
            RequestTrigger = requestTrigger;
            Trigger = trigger ?? "";
            MacroType = ManualMacroInvokeType.macrovorlage;
        }

        private TriggerMacroMessage(string macroName, ManualMacroInvokeType type, bool requestTrigger, string trigger = "")
        {
            RequestTrigger = requestTrigger;
            Trigger = trigger ?? "";
            MacroType = type;
            OnlyNamesAreSet = true;

            // Only the two named invoke types set a name. If any other type value were passed in,
            // both MacroName and TemplateName would stay null while OnlyNamesAreSet would still be
            // true.
            switch (type)
            {
                case ManualMacroInvokeType.macro:
                    MacroName = macroName;
                    break;

                case ManualMacroInvokeType.macrovorlage:
                    TemplateName = macroName;
                    break;
            }
        }

        public static TriggerMacroMessage ForMacro(clsMacro macro, bool requestTrigger, string trigger = "")
        {
            return new TriggerMacroMessage(macro, requestTrigger, trigger);
        }
        public static TriggerMacroMessage ForMacro(string macroName, bool requestTrigger, string trigger = "")
        {
            return new TriggerMacroMessage(macroName, ManualMacroInvokeType.macro, requestTrigger, trigger);
        }
        public static TriggerMacroMessage ForTemplate(clsMacroVorlage macro, bool requestTrigger, string trigger = "")
        {
            return new TriggerMacroMessage(macro, requestTrigger, trigger);
        }
        public static TriggerMacroMessage ForTemplate(string macroName, bool requestTrigger, string trigger = "")
        {
            return new TriggerMacroMessage(macroName, ManualMacroInvokeType.macrovorlage, requestTrigger, trigger);
        }
    }

    public class UpdateWorkspaceItemInfoNameMessage
    {
        /// <summary>
        /// Unlike the other messages, Item has a public setter, so it can be replaced after the
        /// message is created.
        /// </summary>
        public IMacroEditorItem Item { get; set; }
        public UpdateWorkspaceItemInfoNameMessage(IMacroEditorItem item)
        {
            Item = item;
        }
    }
}
