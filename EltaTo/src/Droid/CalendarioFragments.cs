/*
 * Shows two calendars of matches, one fed from `DataManager.Instance.CalendarioLocal` and one from
 * `CalendarioVisitante`, each as a support `ListFragment` paired with its own adapter. When the
 * fragment's view is created it makes the adapter and assigns its `Source`. The adapter copies the
 * matches into its own list, inserts a copy of the first match of each date run as a date heading
 * row, and asks the fragment to scroll to the first match after the start of yesterday. Heading
 * positions are kept in a set that decides which of the two row layouts `GetView` inflates and
 * fills. Tapping a match row stores it in `MatchManager`, starts loading its details and opens
 * `MatchActivity`, while taps on headings are ignored. The local and visitante classes are
 * line-for-line the same apart from their data source and the fragment type they refer to.
 */
using System;
using System.Collections.Generic;
using EltaTo.Core;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics.Drawables;
using Android.App;
using EltaTo.Core.Helpers;

namespace EltaTo.Droid
{
    /// <summary>
    /// Adapter for the local calendar: its positions index an expanded list in which date heading
    /// rows sit among the match rows, so every position the `ListView` reports already counts the
    /// headings.
    /// </summary>
    [Activity(Label = "CalendarioListAdapter")]
    public class CalendarioLocalListAdapter : BaseAdapter<Core.Match>
    {
        /// <summary>
        /// View type numbers returned by `GetItemViewType`; Android needs them in the range 0 to
        /// `ViewTypeCount` - 1, which with these two values gives a `TYPE_MAX_COUNT` of 2.
        /// </summary>
        const int TYPE_ITEM = 0;
        const int TYPE_SEPARATOR = 1;
        static int TYPE_MAX_COUNT = TYPE_SEPARATOR + 1;
        private View HeaderRow;
        private View convertView;
        /// <summary>
        /// Expanded-list position handed to `SetSelection`; `AddSeparatorItems` resets it to -1,
        /// meaning no match has qualified yet.
        /// </summary>
        private int startPos;
        /// <summary>
        /// Reset to zero in `AddSeparatorItems` and added to `i` when `startPos` is computed.
        /// </summary>
        private int mSeparatorCount;
        /// <summary>
        /// Owning fragment, needed so `AddSeparatorItems` can move the list's selection while the
        /// headings are built.
        /// </summary>
        CalendarioLocalListFragment listView;
        /// <summary>
        /// Expanded-list positions that are headings; filled by `AddSeparatorItems` and read by
        /// `GetItemViewType` for every row drawn.
        /// </summary>
        Java.Util.TreeSet mSeparatorsSet;

        public CalendarioLocalListAdapter(CalendarioLocalListFragment listView)
        {
            this.listView = listView;
        }

        /// <summary>
        /// Holds the expanded list (matches plus heading copies); the indexer, `Count` and
        /// `GetView` all read it, so its order is the on-screen order.
        /// </summary>
        readonly List<Core.Match> _source = new List<Core.Match>();

        public List<Core.Match> Source
        {
            get { return _source; }
            // The whole rebuild runs under a lock on the list: the old rows are dropped, the given
            // matches are appended, headings are inserted, and only then is the `ListView` told to
            // requery `Count` and row types.
            set
            {
                lock (_source)
                {
                    _source.Clear();
                    _source.AddRange(value);
                    // `AddSeparatorItems` reads `Source[0]` unconditionally, so it runs only when
                    // at least one match arrived; with an empty input the list is just cleared and
                    // refreshed.
                    if (_source.Count > 0)
                    {
                        AddSeparatorItems();
                    }
                    NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Builds headings in place by comparing each row's `Fecha` with the previous one. Trace
        /// for three matches with dates A, A, B: m1 is copied to 0 giving [m1,m1,m2,m3] and heading
        /// {0}; at `i`=3 the dates differ, so 3 joins the set and m3 is inserted there, giving
        /// [m1,m1,m2,m3,m3] with headings at 0 and 3. Dates are compared with `DateTime` equality,
        /// and a heading appears wherever neighbours differ, so one heading per date needs the
        /// input sorted by date.
        /// </summary>
        public void AddSeparatorItems()
        {
            // The copy at 0 becomes the heading for the first date, since `GetView` renders only
            // the `Fecha` of a heading row.
            Source.Insert(0, Source[0]);
            mSeparatorsSet = new Java.Util.TreeSet();
            mSeparatorCount = 0;
            // the first position is always a separator
            mSeparatorsSet.Add(0);
            startPos = -1;
            // `Count` is re-read on every pass because inserts grow the list; right after an
            // insert at `i`, positions `i` and `i`+1 hold the same match, so the next pass sees
            // equal dates and moves past the copy.
            for (var i = 1; i < Source.Count; i++)
            {

                // select the first match after yesterday so the list opens there
                if ((DateTime.Compare(Source[i].Fecha, DateTime.Today.AddDays(-1)) > 0) && (startPos < 0))
                {
                    // The check runs before any heading for `i` is inserted, so when this match
                    // starts a new date the heading inserted below takes position `i` and the
                    // selection lands on it; e.g. past m1 and future m2 end as [m1,m1,m2,m2] with
                    // `startPos` 2, m2's heading. The threshold is midnight at the start of
                    // yesterday, so a match later that day already qualifies.
                    startPos = i + mSeparatorCount;
                    // Any exception thrown while moving the selection is discarded, so building
                    // headings still finishes.
                    try
                    {
                        listView.SetSelection(startPos);
                    }
                    catch (Exception)
                    {
                    }
                }

                if (!Source[i - 1].Fecha.Equals(Source[i].Fecha))
                {
                    // The position is recorded before the insert, which puts the copy at exactly
                    // that recorded index and shifts the real match down by one.
                    mSeparatorsSet.Add(i);
                    Source.Insert(i, Source[i]);
                }
            }
        }

        /// <summary>
        /// Rows whose position is in the heading set use the separator layout; every other row is a
        /// match row.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            return mSeparatorsSet.Contains(position) ? TYPE_SEPARATOR : TYPE_ITEM;
        }

        /// <summary>
        /// With two view types the `ListView` recycles rows per type, so a `convertView` handed to
        /// `GetView` always has the layout of the requested row and its `Tag` holder has the
        /// matching fields set.
        /// </summary>
        public override int ViewTypeCount
        {
            get { return TYPE_MAX_COUNT; }
        }

        /// <summary>
        /// Position doubles as the id, so an id names the same row only until the next `Source`
        /// assignment shifts the headings.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// For a heading position this returns the copied first match of that date, not a distinct
        /// header object.
        /// </summary>
        public override Core.Match this[int position]
        {
            get { return _source[position]; }
        }

        public override int Count
        {
            get { return _source.Count; }
        }

        /// <summary>
        /// Inflates and tags a new row when none is recycled, otherwise reuses the holder in its
        /// `Tag`, then fills every field again from the match at `position`, since a recycled row
        /// still shows the previous row's values.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var holder = new ViewHolder();
            int rowType = GetItemViewType(position);

            if (convertView == null)
            {
                switch (rowType)
                {
                    case TYPE_ITEM:
                        // Inflated with no parent, so the row's own root layout parameters are not
                        // applied against the list.
                        convertView = EltaToApp.GetCurrentActivity().LayoutInflater.Inflate(Resource.Layout.nextmatchrow, null);
                        holder.Local = convertView.FindViewById<TextView>(Resource.Id.nextmatchLocal);
                        holder.Visitante = convertView.FindViewById<TextView>(Resource.Id.nextmatchVisitante);
                        holder.EscLocal = convertView.FindViewById<ImageView>(Resource.Id.nextmatchEscLocal);
                        holder.EscVisitante = convertView.FindViewById<ImageView>(Resource.Id.nextmatchEscVisitante);
                        holder.Hour = convertView.FindViewById<TextView>(Resource.Id.nextmatchHour);
                        holder.Campo = convertView.FindViewById<TextView>(Resource.Id.nextmatchCampo);
                        holder.Estado = convertView.FindViewById<TextView>(Resource.Id.nextmatchEstado);
                        holder.Minuto = convertView.FindViewById<TextView>(Resource.Id.nextmatchMinuto);
                        holder.Jornada = convertView.FindViewById<TextView>(Resource.Id.matchJor);
                        holder.MiddleLl = convertView.FindViewById<LinearLayout>(Resource.Id.nextMiddleLinearLayout);
                        holder.NumComents = convertView.FindViewById<TextView>(Resource.Id.chatNextTextView);
                        holder.ComentsTriangle = convertView.FindViewById<TextView>(Resource.Id.aupNextChatTextView);
                        break;
                    case TYPE_SEPARATOR:
                        convertView = EltaToApp.GetCurrentActivity().LayoutInflater.Inflate(Resource.Layout.matchrowseparator, null);
                        holder.HeaderText = convertView.FindViewById<TextView>(Resource.Id.rowseparator);
                        break;
                }
                convertView.Tag = holder;
            }
            else
            {
                // Recycled rows keep their holder in `Tag`; the fresh holder made at the top is
                // dropped in that case.
                holder = (ViewHolder)convertView.Tag;
            }

            switch (rowType)
            {
                case TYPE_ITEM:
                    holder.Local.Text = _source[position].Local;
                    holder.Visitante.Text = _source[position].Visitante;
                    // A crest name longer than seven characters is appended to the image URL and
                    // loaded; shorter ones get a transparent image, which also wipes a crest left
                    // on a recycled row.
                    if (_source[position].EscLocal.Length > 7)
                    {
                        holder.EscLocal.SetUrlDrawable("http://images.example/fotos/" + _source[position].EscLocal);
                    }
                    else
                    {
                        holder.EscLocal.SetImageResource(Android.Resource.Color.Transparent);
                    }
                    if (_source[position].EscVisitante.Length > 7)
                    {
                        holder.EscVisitante.SetUrlDrawable("http://images.example/fotos/" + _source[position].EscVisitante);
                    }
                    else
                    {
                        holder.EscVisitante.SetImageResource(Android.Resource.Color.Transparent);
                    }
                    holder.Hour.Text = _source[position].Hora;
                    // An empty score on either side shows the kick-off hour; otherwise both scores
                    // are shown and compared as integers, so both strings must parse as whole
                    // numbers here.
                    if (_source[position].Rlocal.Equals("") || _source[position].Rvisitante.Equals(""))
                    {
                        holder.Hour.Text = _source[position].Hora;
                        holder.Local.Typeface = Android.Graphics.Typeface.Default; // a recycled row may still show a winner
                        holder.Visitante.Typeface = Android.Graphics.Typeface.Default;
                    }
                    else
                    {
                        holder.Hour.Text = _source[position].Rlocal + " - " + _source[position].Rvisitante;
                        // Example: "2" and "1" show "2 - 1" with the home name bold and the away
                        // name normal; on a draw both names stay normal.
                        if (int.Parse(_source[position].Rlocal) > int.Parse(_source[position].Rvisitante))
                        {
                            holder.Local.Typeface = Android.Graphics.Typeface.DefaultBold;
                        }
                        else
                        {
                            holder.Local.Typeface = Android.Graphics.Typeface.Default;
                        }
                        if (int.Parse(_source[position].Rlocal) < int.Parse(_source[position].Rvisitante))
                        {
                            holder.Visitante.Typeface = Android.Graphics.Typeface.DefaultBold;
                        }
                        else
                        {
                            holder.Visitante.Typeface = Android.Graphics.Typeface.Default;
                        }
                    }
                    holder.Campo.Text = _source[position].Campo;
                    holder.Estado.Text = _source[position].Estado;
                    holder.Minuto.Text = _source[position].Minuto;
                    // A finished match reuses the minute field to show its hour and recolours both
                    // the state and that field.
                    if (_source[position].Estado.Equals("Finalizado"))
                    {
                        holder.Estado.SetTextColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.font_backgroundclaro));
                        holder.Minuto.Text = _source[position].Hora;
                        holder.Minuto.SetTextColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.grisclarotit));
                    }
                    else
                    {
                        holder.Minuto.Text = _source[position].Minuto;
                    }

                    // Label text is built as "Jornada " plus the round value, e.g. "Jornada 12".
                    holder.Jornada.Text = "Jornada " + _source[position].Jornada;
                    holder.NumComents.Text = _source[position].NumComents.ToString();
                    // Any comment count above zero swaps in the filled bubble and lighter triangle
                    // colour; zero uses the empty bubble and darker colour.
                    if (_source[position].NumComents > 0)
                    {
                        holder.NumComents.SetBackgroundDrawable(EltaToApp.GetCurrentActivity().Resources.GetDrawable(Resource.Drawable.bubble));
                        holder.ComentsTriangle.SetTextColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.azulclaro));
                    }
                    else
                    {
                        holder.NumComents.SetBackgroundDrawable(EltaToApp.GetCurrentActivity().Resources.GetDrawable(Resource.Drawable.bubblesin));
                        holder.ComentsTriangle.SetTextColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.azuloscuro));
                    }

                    // Set row color 
                    if (position % 2 == 1)
                    {
                        // Parity is taken on the expanded position, so heading rows take part in
                        // the alternation; in [heading, match, match, heading, match] the matches
                        // at 1 and 2 differ in shade while 2 and 4 share one.
                        convertView.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.negrobajo));
                        holder.MiddleLl.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.negromedioalto));
                    }
                    else
                    {
                        convertView.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.negroalto));
                        holder.MiddleLl.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.negromediobajo));
                    }


                    break;
                case TYPE_SEPARATOR:
                    // The heading shows the formatted `Fecha` of the copied match; the background
                    // choice depends only on whether that text contains a slash.
                    holder.HeaderText.Text = DateHelper.GetDateString(_source[position].Fecha);
                    if (holder.HeaderText.Text.Contains("/"))
                    {
                        holder.HeaderText.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.negroalto));
                    }
                    else
                    {
                        holder.HeaderText.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.azulseparador));
                    }
                    break;
            }
            return convertView;
        }

        /// <summary>
        /// Caches the row's child views in the row's `Tag`, which must be a `Java.Lang.Object`;
        /// match rows fill every field except `HeaderText`, heading rows fill only `HeaderText`.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView Local;
            public TextView Visitante;
            public TextView Hour;
            public TextView Campo;
            public TextView Estado;
            public TextView Minuto;
            public TextView Jornada;
            public TextView HeaderText;
            public TextView NumComents;
            public TextView ComentsTriangle;
            public ImageView EscLocal;
            public ImageView EscVisitante;
            public LinearLayout MiddleLl;
        }
    }

    /// <summary>
    /// Adapter for the visitante calendar, with the same expanded list, heading and row logic as
    /// `CalendarioLocalListAdapter` but selecting rows on a `CalendarioVisitanteListFragment`.
    /// </summary>
    [Activity(Label = "CalendarioListAdapter")]
    public class CalendarioVisitanteListAdapter : BaseAdapter<Core.Match>
    {
        const int TYPE_ITEM = 0;
        const int TYPE_SEPARATOR = 1;
        static int TYPE_MAX_COUNT = TYPE_SEPARATOR + 1;
        private View HeaderRow;
        private View convertView;
        private int startPos;
        private int mSeparatorCount;
        /// <summary>
        /// Fragment whose `SetSelection` is called when the first match after the start of
        /// yesterday is found.
        /// </summary>
        CalendarioVisitanteListFragment listView;
        /// <summary>
        /// Heading positions in the expanded list, filled by `AddSeparatorItems` and read by
        /// `GetItemViewType`.
        /// </summary>
        Java.Util.TreeSet mSeparatorsSet;

        public CalendarioVisitanteListAdapter(CalendarioVisitanteListFragment listView)
        {
            this.listView = listView;
        }

        readonly List<Core.Match> _source = new List<Core.Match>();

        public List<Core.Match> Source
        {
            get { return _source; }
            set
            {
                // Clears, refills, adds headings only for a non-empty input, then notifies the
                // `ListView`, all under a lock on the list.
                lock (_source)
                {
                    _source.Clear();
                    _source.AddRange(value);
                    if (_source.Count > 0)
                    {
                        AddSeparatorItems();
                    }
                    NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Same heading insertion as the local adapter: position 0 and every position where the
        /// date changes gets a copy of the following match; the input must be sorted by date for
        /// one heading per date.
        /// </summary>
        public void AddSeparatorItems()
        {
            Source.Insert(0, Source[0]);
            mSeparatorsSet = new Java.Util.TreeSet();
            mSeparatorCount = 0;
            // the first position is always a separator
            mSeparatorsSet.Add(0);
            startPos = -1;
            for (var i = 1; i < Source.Count; i++)
            {

                // select the first match after yesterday so the list opens there
                if ((DateTime.Compare(Source[i].Fecha, DateTime.Today.AddDays(-1)) > 0) && (startPos < 0))
                {
                    startPos = i + mSeparatorCount;
                    try
                    {
                        // Exceptions from moving the selection are swallowed so headings are still
                        // built.
                        listView.SetSelection(startPos);
                    }
                    catch (Exception)
                    {
                    }
                }

                if (!Source[i - 1].Fecha.Equals(Source[i].Fecha))
                {
                    mSeparatorsSet.Add(i);
                    // After this insert the loop's next pass compares the copy with itself and
                    // steps over it.
                    Source.Insert(i, Source[i]);
                }
            }
        }

        public override int GetItemViewType(int position)
        {
            return mSeparatorsSet.Contains(position) ? TYPE_SEPARATOR : TYPE_ITEM;
        }

        /// <summary>
        /// Two view types keep recycled heading and match rows apart, so the holder cast in
        /// `GetView` always matches the layout.
        /// </summary>
        public override int ViewTypeCount
        {
            get { return TYPE_MAX_COUNT; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override Core.Match this[int position]
        {
            get { return _source[position]; }
        }

        public override int Count
        {
            get { return _source.Count; }
        }

        /// <summary>
        /// Same rendering as the local adapter: inflate or reuse by row type, then refill all
        /// fields from the match at `position`.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var holder = new ViewHolder();
            int rowType = GetItemViewType(position);

            if (convertView == null)
            {
                switch (rowType)
                {
                    case TYPE_ITEM:
                        convertView = EltaToApp.GetCurrentActivity().LayoutInflater.Inflate(Resource.Layout.nextmatchrow, null);
                        holder.Local = convertView.FindViewById<TextView>(Resource.Id.nextmatchLocal);
                        holder.Visitante = convertView.FindViewById<TextView>(Resource.Id.nextmatchVisitante);
                        holder.EscLocal = convertView.FindViewById<ImageView>(Resource.Id.nextmatchEscLocal);
                        holder.EscVisitante = convertView.FindViewById<ImageView>(Resource.Id.nextmatchEscVisitante);
                        holder.Hour = convertView.FindViewById<TextView>(Resource.Id.nextmatchHour);
                        holder.Campo = convertView.FindViewById<TextView>(Resource.Id.nextmatchCampo);
                        holder.Estado = convertView.FindViewById<TextView>(Resource.Id.nextmatchEstado);
                        holder.Minuto = convertView.FindViewById<TextView>(Resource.Id.nextmatchMinuto);
                        holder.Jornada = convertView.FindViewById<TextView>(Resource.Id.matchJor);
                        holder.MiddleLl = convertView.FindViewById<LinearLayout>(Resource.Id.nextMiddleLinearLayout);
                        holder.NumComents = convertView.FindViewById<TextView>(Resource.Id.chatNextTextView);
                        holder.ComentsTriangle = convertView.FindViewById<TextView>(Resource.Id.aupNextChatTextView);
                        break;
                    case TYPE_SEPARATOR:
                        convertView = EltaToApp.GetCurrentActivity().LayoutInflater.Inflate(Resource.Layout.matchrowseparator, null);
                        holder.HeaderText = convertView.FindViewById<TextView>(Resource.Id.rowseparator);
                        break;
                }
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            switch (rowType)
            {
                case TYPE_ITEM:
                    holder.Local.Text = _source[position].Local;
                    holder.Visitante.Text = _source[position].Visitante;
                    // Crest names of seven characters or fewer get a transparent image instead of
                    // a URL load.
                    if (_source[position].EscLocal.Length > 7)
                    {
                        holder.EscLocal.SetUrlDrawable("http://images.example/fotos/" + _source[position].EscLocal);
                    }
                    else
                    {
                        holder.EscLocal.SetImageResource(Android.Resource.Color.Transparent);
                    }
                    if (_source[position].EscVisitante.Length > 7)
                    {
                        holder.EscVisitante.SetUrlDrawable("http://images.example/fotos/" + _source[position].EscVisitante);
                    }
                    else
                    {
                        holder.EscVisitante.SetImageResource(Android.Resource.Color.Transparent);
                    }
                    holder.Hour.Text = _source[position].Hora;
                    // Empty score shows the hour with normal names; otherwise the integer-parsed
                    // scores are shown and the higher side is made bold.
                    if (_source[position].Rlocal.Equals("") || _source[position].Rvisitante.Equals(""))
                    {
                        holder.Hour.Text = _source[position].Hora;
                        holder.Local.Typeface = Android.Graphics.Typeface.Default; // a recycled row may still show a winner
                        holder.Visitante.Typeface = Android.Graphics.Typeface.Default;
                    }
                    else
                    {
                        holder.Hour.Text = _source[position].Rlocal + " - " + _source[position].Rvisitante;
                        if (int.Parse(_source[position].Rlocal) > int.Parse(_source[position].Rvisitante))
                        {
                            holder.Local.Typeface = Android.Graphics.Typeface.DefaultBold;
                        }
                        else
                        {
                            holder.Local.Typeface = Android.Graphics.Typeface.Default;
                        }
                        if (int.Parse(_source[position].Rlocal) < int.Parse(_source[position].Rvisitante))
                        {
                            holder.Visitante.Typeface = Android.Graphics.Typeface.DefaultBold;
                        }
                        else
                        {
                            holder.Visitante.Typeface = Android.Graphics.Typeface.Default;
                        }
                    }
                    holder.Campo.Text = _source[position].Campo;
                    holder.Estado.Text = _source[position].Estado;
                    holder.Minuto.Text = _source[position].Minuto;
                    // Finished matches show the hour in the minute field with adjusted colours.
                    if (_source[position].Estado.Equals("Finalizado"))
                    {
                        holder.Estado.SetTextColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.font_backgroundclaro));
                        holder.Minuto.Text = _source[position].Hora;
                        holder.Minuto.SetTextColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.grisclarotit));
                    }
                    else
                    {
                        holder.Minuto.Text = _source[position].Minuto;
                    }

                    holder.Jornada.Text = "Jornada " + _source[position].Jornada;
                    holder.NumComents.Text = _source[position].NumComents.ToString();
                    if (_source[position].NumComents > 0)
                    {
                        holder.NumComents.SetBackgroundDrawable(EltaToApp.GetCurrentActivity().Resources.GetDrawable(Resource.Drawable.bubble));
                        holder.ComentsTriangle.SetTextColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.azulclaro));
                    }
                    else
                    {
                        holder.NumComents.SetBackgroundDrawable(EltaToApp.GetCurrentActivity().Resources.GetDrawable(Resource.Drawable.bubblesin));
                        holder.ComentsTriangle.SetTextColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.azuloscuro));
                    }

                    // Set row color 
                    if (position % 2 == 1)
                    {
                        // Alternating shade follows the expanded position, headings included.
                        convertView.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.negrobajo));
                        holder.MiddleLl.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.negromedioalto));
                    }
                    else
                    {
                        convertView.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.negroalto));
                        holder.MiddleLl.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.negromediobajo));
                    }


                    break;
                case TYPE_SEPARATOR:
                    // Heading background depends on whether the formatted date text contains a
                    // slash.
                    holder.HeaderText.Text = DateHelper.GetDateString(_source[position].Fecha);
                    if (holder.HeaderText.Text.Contains("/"))
                    {
                        holder.HeaderText.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.negroalto));
                    }
                    else
                    {
                        holder.HeaderText.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.azulseparador));
                    }
                    break;
            }
            return convertView;
        }

        /// <summary>
        /// Holder stored in the row's `Tag`; which fields are set depends on the row type that
        /// created it.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView Local;
            public TextView Visitante;
            public TextView Hour;
            public TextView Campo;
            public TextView Estado;
            public TextView Minuto;
            public TextView Jornada;
            public TextView HeaderText;
            public TextView NumComents;
            public TextView ComentsTriangle;
            public ImageView EscLocal;
            public ImageView EscVisitante;
            public LinearLayout MiddleLl;
        }
    }

    /// <summary>
    /// List screen for the local calendar; it creates its adapter once and turns taps on match rows
    /// into opening `MatchActivity`.
    /// </summary>
    public class CalendarioLocalListFragment : Android.Support.V4.App.ListFragment
    {
        /// <summary>
        /// Hides the base property with a typed view of the same adapter; the setter is private so
        /// only this fragment attaches it.
        /// </summary>
        public CalendarioLocalListAdapter ListAdapter
        {
            get { return (CalendarioLocalListAdapter)base.ListAdapter; }
            private set { base.ListAdapter = value; }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The adapter is made only when none is attached, so a re-created view keeps the
            // existing adapter and rows.
            if (ListAdapter == null)
            {
                ListAdapter = new CalendarioLocalListAdapter(this);
                // `Source` is assigned after the adapter is attached, so the `SetSelection` issued
                // while headings are built acts on a list that already holds this adapter.
                ListAdapter.Source = EltaTo.Core.DataManager.Instance.CalendarioLocal;
            }
        }

        /// <summary>
        /// Moves the selection to an expanded-list position, which counts heading rows.
        /// </summary>
        public void MySetSelector(int pos)
        {
            SetSelection(pos);
        }

        /// <summary>
        /// A heading row holds the first match of its date; tapping it opens nothing.
        /// </summary>
        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            if (ListAdapter.GetItemViewType(position) != 0) return; // a date header is not a match
            // `position` indexes the expanded list, so the indexer returns the tapped match
            // directly with no heading offset.
            var matchclicked = ListAdapter[position];
            Intent intent = new Intent(EltaToApp.GetCurrentActivity(), typeof(MatchActivity));
            MatchManager.Instance.CurrentMatch = matchclicked;
            // The returned task is not awaited, so `StartActivity` runs without waiting for the
            // details request.
            MatchManager.Instance.GetMatchInfoAsync(matchclicked.ComunidadPr, matchclicked.MatchId);
            StartActivity(intent);
        }
    }
    /// <summary>
    /// List screen for the visitante calendar, matching the local fragment but backed by
    /// `CalendarioVisitanteListAdapter`.
    /// </summary>
    public class CalendarioVisitanteListFragment : Android.Support.V4.App.ListFragment
    {
        public CalendarioVisitanteListAdapter ListAdapter
        {
            get { return (CalendarioVisitanteListAdapter)base.ListAdapter; }
            private set { base.ListAdapter = value; }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Adapter creation and loading happen only once per attached adapter, so a recreated
            // view does not reload the data.
            if (ListAdapter == null)
            {
                ListAdapter = new CalendarioVisitanteListAdapter(this);
                // Loading after attaching lets the selection made during heading insertion apply
                // to this list.
                ListAdapter.Source = EltaTo.Core.DataManager.Instance.CalendarioVisitante;
            }
        }

        /// <summary>
        /// Selects an expanded-list position, headings included.
        /// </summary>
        public void MySetSelector(int pos)
        {
            SetSelection(pos);
        }

        /// <summary>
        /// Heading rows open nothing here too. CurrentMatch is set
        /// before StartActivity.
        /// </summary>
        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            if (ListAdapter.GetItemViewType(position) != 0) return; // a date header is not a match
            // The tapped match comes straight from the expanded list; heading positions never
            // reach this line.
            var matchclicked = ListAdapter[position];
            Intent intent = new Intent(EltaToApp.GetCurrentActivity(), typeof(MatchActivity));
            MatchManager.Instance.CurrentMatch = matchclicked;
            // Starts the details request without awaiting it; the activity opens immediately
            // afterwards.
            MatchManager.Instance.GetMatchInfoAsync(matchclicked.ComunidadPr, matchclicked.MatchId);
            StartActivity(intent);
        }
    }
}
