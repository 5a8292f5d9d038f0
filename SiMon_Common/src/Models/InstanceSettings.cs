/*
 * Mutable per-instance options: DevOps type, quick-save toggle and the DevOpsIsHostingHost flag.
 */
using SiMon_Common.Enums;

namespace SiMon_Common.Models;

public class InstanceSettings
{
    public DevOpsType DevOpsType { get; set; }
    public bool UseQuickSave { get; set; }
    public bool DevOpsIsHostingHost { get; set; }
}
