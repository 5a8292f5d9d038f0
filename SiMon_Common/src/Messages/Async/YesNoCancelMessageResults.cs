/*
 * The answer to a yes/no/cancel question, and the async request message that asks for one. The
 * message carries the same values as IBasicDialogService.SendYesNoCancelRequest.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Enums;
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages.Async;

public class YesNoCancelMessageResults(YesNoCancelDialogResult result, bool dontAskMeAgain)
{
    public YesNoCancelDialogResult Result { get; } = result;

    /// <summary>
    /// True when the user asked not to be asked this question again.
    /// </summary>
    public bool DontAskMeAgain { get; } = dontAskMeAgain;
}

public class YesNoCancelRequestMessageAsync(string title,
    string message,
    string messageIdentifier,
    YesNoCancelDialogButtonFocus buttonFocus = YesNoCancelDialogButtonFocus.Negative,
    bool dontAskMeAgain = false,
    YesNoCancelDialogResult defaultAnswer = YesNoCancelDialogResult.Cancel,
    DialogIconKind iconKind = DialogIconKind.QuestionMark) : AsyncRequestMessage<YesNoCancelMessageResults>, IMessage
{
    public string Title { get; } = title;
    public string Message { get; } = message;
    public string MessageIdentifier { get; } = messageIdentifier;
    public YesNoCancelDialogButtonFocus ButtonFocus { get; } = buttonFocus;
    public bool DontAskMeAgain { get; } = dontAskMeAgain;
    public YesNoCancelDialogResult DefaultAnswer { get; } = defaultAnswer;
    public DialogIconKind IconKind { get; } = iconKind;
}
