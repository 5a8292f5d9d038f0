/*
 * Defines a message record for opening a page wrapper, with a workspace manager and a progress
 * reporter that are both optional and default to null.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Classes;
using SiMon_Common.Interfaces;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using System;

namespace TorleLor.Editor.Messages
{

	public record OpenWorkspaceForEditorPageMessage(EditorPageWrapper EditorPageWrapper, IEditorWorkspaceManager? Manager = null, IProgress<clsDateString>? Progress = null) : IMessage;

}
