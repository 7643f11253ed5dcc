using System;
using Android.Graphics.Drawables;
using Android.Views;

namespace EltaTo
{
    /// <summary>
    /// ActionBarDrawerToggle will emit events as the ActionBarDrawer is manipulated.
    /// </summary>
    public class ActionBarDrawerEventArgs : EventArgs
    {
        /// <summary>
        /// The View which wraps the drawer view and the content view
        /// </summary>
        public View DrawerView { get; set; }

        /// <summary>
        /// This value will be between 0.0 and 1.0 while the drawer is 
        /// opening or closing but will be 0 or 1 when the drawer is open
        /// or closed.
        /// </summary>
        public float SlideOffset { get; set; }

        /// <summary>
        /// One of Android.Support.V4.Widget.DrawerLayout.StateDragging...
        /// </summary>
        public int NewState { get; set; }

        /// <summary>
        /// With only a parameterless constructor, every value comes through the public setters and
        /// stays at its default (null or 0) unless the raiser sets it.
        /// </summary>
        public ActionBarDrawerEventArgs()
            : base()
        {
        }
    }
}
