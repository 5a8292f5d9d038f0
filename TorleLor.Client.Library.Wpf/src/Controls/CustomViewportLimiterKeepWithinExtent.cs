/*
 * Viewport limiter of the map control: keeps the resolution within the zoom bounds and the visible
 * map within the pan bounds, so nothing outside the pan bounds can be seen (rotation aside). The
 * resolution at which the pan bounds just fill the viewport is public, because MapsControl also
 * caps its zoom slider's resolution list with it.
 */
using Mapsui;
using Mapsui.Extensions;
using Mapsui.Limiting;
using System;
using System.Diagnostics;

namespace TorleLor.Client.Library.Controls
{
    public class CustomViewportLimiterKeepWithinExtent : IViewportLimiter
    {
        public Viewport Limit(Viewport viewport, MRect? panBounds, MMinMax? zoomBounds)
        {
            Viewport limited = LimitResolution(viewport, zoomBounds);
            return LimitExtent(limited, panBounds, zoomBounds);
        }

        /// <summary>
        /// The resolution at which the extent exactly fills the viewport in its tighter direction;
        /// any coarser resolution would show more than the extent.
        /// </summary>
        public static double CalculateResolutionAtWhichMapFillsViewport(double screenWidth, double screenHeight, MRect mapEnvelope)
        {
            return Math.Min(mapEnvelope.Width / screenWidth, mapEnvelope.Height / screenHeight);
        }

        private static Viewport LimitResolution(Viewport viewport, MMinMax? zoomBounds)
        {
            if (zoomBounds is null)
                return viewport;

            if (viewport.Resolution < zoomBounds.Min)
                return viewport with { Resolution = zoomBounds.Min };

            if (viewport.Resolution > zoomBounds.Max)
                return viewport with { Resolution = zoomBounds.Max };

            return viewport;
        }

        private static Viewport LimitExtent(Viewport viewport, MRect? panBounds, MMinMax? zoomBounds)
        {
            if (panBounds is null)
                return viewport;

            // The extent can only be kept in view at resolutions where it covers the viewport, so
            // a coarser resolution is first brought down to the filling one.
            double fillingResolution = CalculateResolutionAtWhichMapFillsViewport(viewport.Width, viewport.Height, panBounds);
            if (zoomBounds is not null && fillingResolution < zoomBounds.Min)
                Trace.TraceWarning("Map limiter: the minimum zoom level does not cover the entire extent");

            if (fillingResolution < viewport.Resolution)
                viewport = viewport with { Resolution = fillingResolution };

            MRect extent = viewport.ToExtent();

            double centerX = viewport.CenterX;
            if (extent.Left < panBounds.Left)
                centerX += panBounds.Left - extent.Left;
            else if (extent.Right > panBounds.Right)
                centerX += panBounds.Right - extent.Right;

            double centerY = viewport.CenterY;
            if (extent.Top > panBounds.Top)
                centerY += panBounds.Top - extent.Top;
            else if (extent.Bottom < panBounds.Bottom)
                centerY += panBounds.Bottom - extent.Bottom;

            return viewport with { CenterX = centerX, CenterY = centerY };
        }
    }
}
