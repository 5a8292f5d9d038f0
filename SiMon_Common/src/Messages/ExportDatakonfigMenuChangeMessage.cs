/*
 * Wraps one ExportDatakonfigMenuType value, fixed at construction; the class does not implement
 * IMessage.
 */
using SiMon_Common.Enums;
using System.Diagnostics.CodeAnalysis;

namespace SiMon_Common.Messages
{
    public class ExportDatakonfigMenuChangeMessage
    {
        public ExportDatakonfigMenuType ChangeToMenu { get; }

        public ExportDatakonfigMenuChangeMessage(ExportDatakonfigMenuType changeTo)
        {
            ChangeToMenu = changeTo;
        }
    }
}
