/*
 * A notification that asks the user to pick one of up to three answers and reports the choice.
 * Views bind the option texts and invoke SetResultCommand. SetResult stores the answer, flags it
 * as set and raises ResultSelected, which QuestionNotificationController waits on.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;

namespace SiMon_Common.Services.Notifications
{
    public partial class QuestionNotification : Notification
    {
        public event EventHandler<QuestionNotificationResult>? ResultSelected;

        [ObservableProperty]
        private bool _ResultHasBeenSet = false;

        [ObservableProperty]
        private bool _HasNegativeOption = false;

        /// <summary>
        /// Text of the positive option
        /// </summary>
        [ObservableProperty]
        private string _PositiveOptionText = string.Empty;

        /// <summary>
        /// Text of the negative option
        /// </summary>
        [ObservableProperty]
        private string _NegativeOptionText = string.Empty;

        /// <summary>
        /// Text of the cancel option
        /// </summary>
        [ObservableProperty]
        private string _CancelOptionText = "Cancel";

        /// <summary>
        /// The selected result
        /// </summary>
        [ObservableProperty]
        private QuestionNotificationResult _Result = QuestionNotificationResult.Cancel;

        /// <summary>
        /// Each read creates a new command bound to SetResult, with the chosen result as its
        /// parameter.
        /// </summary>
        public IRelayCommand SetResultCommand
        {
            get
            {
                return new RelayCommand<QuestionNotificationResult>(SetResult);
            }
        }

        public QuestionNotification()
        {
            CanBeHiddenBySelecting = false;
        }

        private void SetResult(QuestionNotificationResult result)
        {
            // Result is assigned before the event fires, so handlers such as the controller's
            // WaitForSelection read the chosen value rather than the Cancel default.
            Result = result;
            ResultHasBeenSet = true;
            ResultSelected?.Invoke(this, result);
        }
    }
}
