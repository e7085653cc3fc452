/*
 * Requires an overlay to expose WasShutdown, a plain EventHandler event listeners can subscribe
 * to.
 */
using System;

namespace IXVEVO.App.PostInstall.WPFUI.ViewModels.Interfaces
{
    public interface IOverlay
    {
        event EventHandler WasShutdown;
    }
}
