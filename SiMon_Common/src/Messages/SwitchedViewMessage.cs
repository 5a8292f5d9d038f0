/*
 * Reports which view type became active; it is not an IMessage and expects no reply.
 */
using SiMon_Common.ViewModels;
using System;

namespace SiMon_Common.Messages;

public class SwitchedViewMessage(Type targetType)
{
    public Type TargetType { get; } = targetType;
}
