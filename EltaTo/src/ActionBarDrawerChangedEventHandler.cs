/*
 * Delegate type for handlers that take a sender object and ActionBarDrawerEventArgs.
 */
using Android.Graphics.Drawables;

namespace EltaTo
{
	public delegate void ActionBarDrawerChangedEventHandler (object s, ActionBarDrawerEventArgs e);
}
