/*
 * Mutable summary of a workspace item, defaulting to the name "No name" and the type Unknown.
 */
using System;

using TorleLor.Editor.Enums;

namespace TorleLor.Editor.Models
{
    public class WorkspaceItemInfo
    {
        public Guid ItemId { get; set; }

        public string ItemName { get; set; } = "No name";

        public WorkspaceItemType ItemType { get; set; } = WorkspaceItemType.Unknown;
    }
}
