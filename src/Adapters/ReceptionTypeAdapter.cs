/*
 * Feeds a view pager with fragments and their tab titles, kept in two lists. AddFragment appends
 * to both at once, so one index finds a fragment and its title.
 */
using System.Collections.Generic;
using Android.Support.V4.App;
using Java.Lang;

namespace IXRIVAN.Adapters
{
    class ReceptionTypeAdapter : FragmentPagerAdapter
    {
        private List<Fragment> fragmentList = new List<Fragment>();
        private List<string> titleList = new List<string>();

        public ReceptionTypeAdapter(FragmentManager fm) : base(fm)
        { }

        public override int Count
        {
            get
            {
                return fragmentList.Count;
            }
        }

        /// <summary>
        /// Pages appear in the order they are added; Count follows the fragment list.
        /// </summary>
        public void AddFragment(Fragment fragment, string title)
        {
            fragmentList.Add(fragment);
            titleList.Add(title);
        }

        public override Fragment GetItem(int position)
        {
            return fragmentList[position];
        }

        public override ICharSequence GetPageTitleFormatted(int position)
        {
            return new Java.Lang.String(titleList[position]);
        }
    }

}
