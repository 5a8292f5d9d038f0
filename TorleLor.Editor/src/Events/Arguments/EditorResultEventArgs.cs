/*
 * Event result that pairs a clsCacheBase cache with an EditorItemCache. Both are fixed in the
 * constructor and exposed read-only.
 */
using System;
using SiMon_Classes;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Events.Arguments;

public class EditorResultEventArgs : EventArgs
{
    public EditorResultEventArgs(clsCacheBase simonCache, EditorItemCache itemCache)
    {
        SiMonCache = simonCache;
        ItemCache = itemCache;
    }

    public EditorItemCache ItemCache { get; }
    
    public clsCacheBase SiMonCache { get; }
}
