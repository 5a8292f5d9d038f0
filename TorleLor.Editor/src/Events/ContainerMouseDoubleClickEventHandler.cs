/*
 * Handler signature for a double-click on a container; it uses plain EventArgs.
 */
using System;

namespace TorleLor.Editor.Events;

public delegate void ContainerMouseDoubleClickEventHandler(object sender, EventArgs e);
