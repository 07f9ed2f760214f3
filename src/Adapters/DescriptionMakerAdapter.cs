/*
 * Supplies description strings from Desc to an Android list widget, one DescriptionCell row per
 * entry. Each constructor copies the descriptions into a private list once, so an existing adapter
 * does not show later changes in Desc.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Firebase.Crash;
using IXRIVAN.Classes;
using IXRIVAN.DAL;
using Java.IO;
using Java.Text;
using Java.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.Design.Widget;
using Android.Support.V7.App;
using IXRIVAN.ViewAux;

namespace IXRIVAN.Adapters
{
    internal class DescriptionMakerAdapter : BaseAdapter<string>
    {
        #region PRIVATES
        private Activity context;
        private List<string> items;
        #endregion

        #region FUNCTIONS

        public DescriptionMakerAdapter(Activity context)
        {

            items = Desc.GetAll().ToList();
            this.context = context;

        }
        /// <summary>
        /// Loads only the descriptions Desc returns for the given FactorTypes value; the
        /// parameterless constructor takes all of them.
        /// </summary>
        public DescriptionMakerAdapter(FactorTypes type,Activity context)
        {

            items = Desc.GetAll(type).ToList();
            this.context = context;

        }

        public override string this[int position] => items[position];

        public override int Count
        {
            get
            {
                return items.Count();
            }
        }

        /// <summary>
        /// Ids are simply the positions, so the entry at position 3 has id 3; the adapter exposes
        /// no other key.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position ;
        }

        /// <summary>
        /// Inflates a fresh DescriptionCell on each call and puts the description at this position
        /// into its textViewName.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.DescriptionCell, parent, false);
            PersianTextView textViewName = row.FindViewById<PersianTextView>(Resource.Id.textViewName);
            textViewName.Text = items[position];

            return row;
        }

        #endregion

    }
}
