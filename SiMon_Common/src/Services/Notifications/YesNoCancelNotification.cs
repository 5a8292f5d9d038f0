/*
 * A question notification with Yes and No answers plus the inherited Cancel option, so all three
 * choices are available.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace SiMon_Common.Services.Notifications
{
    public class YesNoCancelNotification : QuestionNotification
    {
        public YesNoCancelNotification()
        {
            PositiveOptionText = "Yes";
            NegativeOptionText = "No";
            HasNegativeOption = true;
        }
    }
}
