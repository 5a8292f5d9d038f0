/*
 * Empty event data for a request to open the cache analysis window.
 */
using System;

namespace TorleLor.Editor.Events.Arguments;

public class OpenCacheAnalysisWindowEventArgs : EventArgs
{
    public OpenCacheAnalysisWindowEventArgs()
    {
    }
}
