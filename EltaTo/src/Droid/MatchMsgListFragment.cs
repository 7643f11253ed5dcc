	/*
	 * List fragment for the match wall messages. OnCreate attaches a MatchMuroListAdapter, filled
	 * once from DataManager.Instance.MatchMessages. OnViewCreated marks the view as present and
	 * scrolls to the end of the list.
	 */
	using System;

using Android.Support.V4.App;


using Android.OS;
using Android.Views;
using Android.Widget;
using EltaTo.Core;

namespace EltaTo.Droid
{
	public class MatchMsgListFragment : ListFragment
	{
		#region Fields
		#endregion

		#region Properties

		public MatchMuroListAdapter ListAdapter
		{
			get
			{
				return (MatchMuroListAdapter)base.ListAdapter;
			}
			
			private set
			{
				base.ListAdapter = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// False from OnCreate until OnViewCreated runs. It is not reset when the view is
		/// destroyed.
		/// </summary>
		bool _viewExists;
		
		public bool ViewExists ()
		{
			return _viewExists;
		}

		
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			_viewExists = false;
			
			if (ListAdapter == null)
			{
				ListAdapter = new MatchMuroListAdapter (this);
				if (DataManager.Instance.MatchMessages != null)
				{
					ListAdapter.Source = DataManager.Instance.MatchMessages;
				}			
			}
		}
		
		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
			//OK now the ListView should exist
			_viewExists = true;
			try
			{
				// Selecting the position equal to the message count scrolls to the bottom. Any
				// exception, such as MatchMessages being null, is discarded.
				SetSelection (DataManager.Instance.MatchMessages.Count);
			}
			catch (Exception e)
			{
				
			}
		}
		#endregion
	}
}
