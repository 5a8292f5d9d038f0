/*
 * Event arguments that a handler fills by calling Answer; AnswerWasSet tells the raiser whether an
 * answer came, even a null one.
 */
using System;

namespace SiMon_Common.Models
{
    public class RequestDataKonfigSelectionEventArgs : EventArgs
    {
        public bool AnswerWasSet { get; private set; } = false;
        public string AnswerValue { get; private set; }

        public void Answer(string answer)
        {
            AnswerValue = answer;
            AnswerWasSet = true;
        }
    }
}
