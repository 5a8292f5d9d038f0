/*
 * A question notification offering only a Confirm option besides the inherited Cancel option, with
 * no negative choice.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace SiMon_Common.Services.Notifications
{
    public class ConfirmCancelNotification : QuestionNotification
    {
        public ConfirmCancelNotification()
        {
            PositiveOptionText = "Confirm";

            HasNegativeOption = false;
        }
    }
}
