using CommunityToolkit.Mvvm.Messaging.Messages;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for importing an <see cref="EditorPage"/>
/// </summary>
public class ImportPageMessage { }
