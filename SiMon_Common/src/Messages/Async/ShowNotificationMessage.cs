/*
 * Button focus and result choices for yes/no/cancel dialogs; Cancel is the first, zero-valued
 * result.
 */
using CommunityToolkit.Mvvm.Messaging;
using OneOf;
using SiMon_Classes;
using SiMon_Common.ReturnValues;


namespace SiMon_Common.Messages.Async;

public enum YesNoCancelDialogButtonFocus
{
	Negative,
	Positive,
	Cancel
}

public enum YesNoCancelDialogResult
{
	Cancel,
	Yes,
	No
}
